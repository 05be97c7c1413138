/*
 * Rescales a GUI texture's pixel inset from a design resolution (default 800 by 480) to the
 * current screen. Awake records the inset as authored, and Start multiplies it by the
 * screen-to-design ratios.
 */
using UnityEngine;

public class GUITexScale : MonoBehaviour {

	public GUITexture SelfTexture;
	public float PreWidth = 800.0f;
	public float PreHeight = 480.0f;
	public bool OnlyUseHeight = false;
	public bool OnlyUseWidth = false;

	private float OrigWidth;
	private float OrigHeight;
	private float OrigX;
	private float OrigY;

	void Awake () {

		OrigWidth = SelfTexture.pixelInset.width;
		OrigHeight = SelfTexture.pixelInset.height;
		OrigX = SelfTexture.pixelInset.x;
		OrigY = SelfTexture.pixelInset.y;

	}

	// Use this for initialization
	void Start () {
		
		float RatioWidth = (float)Screen.width / PreWidth;
		float RatioHeight = (float)Screen.height / PreHeight;

		Rect NewPixelInset = SelfTexture.pixelInset;

		// By default x and width scale horizontally and y and height vertically; either flag
		// applies one ratio to all four, and OnlyUseWidth wins if both are set.
		NewPixelInset.width = OrigWidth * (OnlyUseWidth ? RatioWidth : OnlyUseHeight ? RatioHeight : RatioWidth);
		NewPixelInset.height = OrigHeight * (OnlyUseWidth ? RatioWidth : OnlyUseHeight ? RatioHeight : RatioHeight);
		NewPixelInset.x =  OrigX * (OnlyUseWidth ? RatioWidth : OnlyUseHeight ? RatioHeight : RatioWidth);
		NewPixelInset.y = OrigY * (OnlyUseWidth ? RatioWidth : OnlyUseHeight ? RatioHeight : RatioHeight);

		SelfTexture.pixelInset = NewPixelInset;
	
	}
	

}
