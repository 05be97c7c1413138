/*
 * Keeps an object placed at a fixed fraction of the screen width, so it holds its relative spot
 * when the aspect ratio changes. Every placement scales by center = width * 0.75 / height, which
 * is 1.0 at 1024x768. In play mode FixedUpdate calls updatePos every step with the live screen
 * size. In edit mode Landenex_CamCaller calls setScreenPoint each render: that refits the object
 * if the size changed, then reads the hand-placed transform back into the stored fractions.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LandenexCamPosHorz : MonoBehaviour 
{
	public bool includeVertical = false;
	private int frameCount = 0;
	/// <summary>
	/// Used when noScaling is set: x = horzVal * center, so 0.5 at 1920x1080 (center 1.333) gives x
	/// = 0.667.
	/// </summary>
	public float horzVal = 0.5f;//stand-in for nice gui
	
	public bool getEditorPlacement = true;
	
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Used when noScaling is off. These edges, divided by center, set the span that updatePos
	/// turns back into position and width; the Y edges are used only with includeVertical.
	/// </summary>
	public float edgePosX = 0.5f;
	public float edgePosY = 0.25f;
	
	public float edgeNegX = 0.5f;
	public float edgeNegY = 0.5f;
	
	public bool noScaling = true;
	
	
	/// <summary>
	/// Starting at -1 makes the first setScreenPoint call always count as a size change.
	/// </summary>
	private float lastWidth = -1;
	private float lastHeight = -1;
	
	
	
	public void setScreenPoint(int ScreenX, int ScreenY)
	{

		float realScreenX = (float)ScreenX;
		float realScreenY = (float)ScreenY;
		
		
		
		if (getEditorPlacement && !Application.isPlaying)
		{
		
			//Update, move and fro target position if asked so
			if (noScaling)
			{
			
				// Refit first, so the read-back below starts from a transform placed for the new
				// size.
				if (realScreenX != lastWidth || realScreenY != lastHeight)
				{
					updatePos(realScreenX, realScreenY);
				}

				
				// Dividing by center undoes the scaling in updatePos, so a manual drag in the
				// editor becomes the new stored fraction.
				float center = (realScreenX * 0.75f) / realScreenY;
				
				float localOffH = transform.localPosition.x / center;
				horzVal = localOffH;
			}
			if (!noScaling)
			{
				if (realScreenX != lastWidth || realScreenY != lastHeight)
				{
					updatePos(realScreenX, realScreenY);
				}

				
				float center = (realScreenX * 0.75f) / realScreenY;
				
				// The X edges are stored divided by center, but the Y edges are stored raw because
				// updatePos does not scale height.
				edgeNegX = (transform.localPosition.x - ((transform.localScale.x) * 0.5f ) ) / center;
				edgePosX = (transform.localPosition.x + ((transform.localScale.x) * 0.5f ) ) / center;
				edgeNegY = (transform.localPosition.y - ((transform.localScale.y) * 0.5f ) );
				edgePosY = (transform.localPosition.y + ((transform.localScale.y) * 0.5f ) );
			}
		}
		
		
		// Recorded even outside the editor branch, so a size change is only noticed once.
		lastWidth = ScreenX;
		lastHeight = ScreenY;
	}
	
	public void updatePos(float screenWidth, float screenHeight)
	{
		if (noScaling)
		{
			float center = (screenWidth * 0.75f) / screenHeight;
		
		
			Vector3 newPosition = new Vector3((horzVal * center), transform.localPosition.y, transform.localPosition.z );
			transform.localPosition = newPosition;
		}
		
		
		
		
		if (!noScaling)
		{
			float center = (screenWidth * 0.75f) / screenHeight;
		
			// Example at center 1.333 with edgeNegX 0.2 and edgePosX 0.8: x = 0.5 * 1.333 = 0.667
			// and width = 0.6 * 1.333 = 0.8.
			float newPos = (edgeNegX + edgePosX) * 0.5f;
			
			float yPos = transform.localPosition.y;
			
			if (includeVertical)
			{
				yPos = (edgeNegY + edgePosY) * 0.5f;
			}
	
			Vector3 newPosition = new Vector3((newPos * center), yPos, transform.localPosition.z );
			transform.localPosition = newPosition;
			
			float newWidth = (edgePosX - edgeNegX) * center;
			float newHeight = (transform.localScale.y);
			if (includeVertical)
			{
				newHeight = edgePosY - edgeNegY;
			}
			transform.localScale = new Vector3(newWidth, newHeight, transform.localScale.z);
			
		}
	}
	// Update is called once per frame
	void FixedUpdate ()
	{
		if ( frameCount > -1 && Application.isPlaying)
		{
			float realScreenX = (float)Screen.width;
			float realScreenY = (float)Screen.height;
			
			updatePos(realScreenX, realScreenY);		
		}
		
		frameCount ++;
		
	}
}
