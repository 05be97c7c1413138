/*
 * Stretches the assigned GUI texture's pixel inset to cover the whole screen on wake.
 */
using UnityEngine;

public class FitToScreen : MonoBehaviour {

	public GUITexture TargetTexture;

	void Awake () {

		TargetTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

	}
}
