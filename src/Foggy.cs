using UnityEngine;

/// <summary>
/// Turns scene fog on or off only while this camera renders, then restores the previous setting.
/// </summary>
public class Foggy : MonoBehaviour {
	bool previousFogState;

	[SerializeField]
	bool enableFog = true;

	private void OnPreRender(){
		previousFogState = RenderSettings.fog;

		RenderSettings.fog = enableFog;
	}

	private void OnPostRender(){
		RenderSettings.fog = previousFogState;
	}
}
