/*
 * Before each camera render, stores the screen size and ratios in static fields for other code to
 * read. In edit mode it also pushes the size to every LandenexCamPosHorz so they refit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Landenex_CamCaller : MonoBehaviour
{
	public static float screenWidth = 1024;
	public static float screenHeight = 768;
	public static float screenRatio = 1;
	public static float adjustedRatio = 1;
	
	void OnPreRender()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		screenRatio = screenWidth / screenHeight;
		
		// Width is scaled by 0.75 so that the ratio is 1 at 4:3, to match LandenexCamPosHorz.
		adjustedRatio = (screenWidth * 0.75f) / screenHeight;
		
		// Limited to edit mode because during play each placer refits itself in its own
		// FixedUpdate.
		if (!Application.isPlaying)
		{
			LandenexCamPosHorz[] camPlacers = FindObjectsOfType(typeof(LandenexCamPosHorz)) as LandenexCamPosHorz[];
			
			foreach(LandenexCamPosHorz cp in camPlacers)
			{
				cp.setScreenPoint(Screen.width, Screen.height);
			}
		}
	}
}
