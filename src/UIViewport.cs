/*
 * Each LateUpdate, projects two transforms to screen space through sourceCamera and fits this
 * camera's normalized viewport between them, scaling orthographic size by viewport height; the
 * camera is disabled while topLeft is inactive.
 */
using UnityEngine;
 
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
 public Camera sourceCamera;
 public Transform topLeft, bottomRight;
 public float fullSize = 1f;
 
 private Camera mCam;
 
 void Start ()
 {
  mCam = camera;
  if (sourceCamera == null) sourceCamera = Camera.main;
 }
 
 void LateUpdate ()
 {
  //UIViewport - keeps viewport frames stretched between two transforms.
  if (topLeft != null && bottomRight != null)
  {
   if( topLeft.gameObject.activeInHierarchy ){
    Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
    Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
    
    // Screen y grows upward, so the bottom edge comes from br; e.g. tl=(100,400), br=(300,200) on
    // 800x600 gives x 0.125, y 0.333, width 0.25, height 0.333.
    Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
     (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
    
    float size = fullSize * rect.height;
    
    // Assigns only on change.
    if (rect != mCam.rect) mCam.rect = rect;
    if (mCam.orthographicSize != size) mCam.orthographicSize = size;
    mCam.enabled = true;
   }else{
    mCam.enabled = false;
   }//if( topLeft.gameObject.activeInHierarchy )
  }//if (topLeft != null && bottomRight != null)
 }//void LateUpdate ();
}//public class UIViewport : MonoBehaviour
