/*
 * Mirrors this camera's image left to right by negating the projection's x axis, and inverts
 * backface culling while it renders.
 */
using UnityEngine;

public class CameraFlip : MonoBehaviour {
	void OnPreCull(){
		camera.ResetWorldToCameraMatrix();
		camera.ResetProjectionMatrix();
		camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(new Vector3(-1,1,1));
	}
	void OnPreRender() {
		GL.SetRevertBackfacing(true);
	}
	void OnPostRender() {
		GL.SetRevertBackfacing(false);
	} 
}
