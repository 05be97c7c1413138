using UnityEngine;

/// <summary>
/// Copies the target's rotation each frame; nothing happens while target is unset.
/// </summary>
public class CopyCat : MonoBehaviour
{
    public Transform target;
    public bool yawOnly;
    void Update()
    {
        if(target) {
            // With yawOnly set only local yaw is copied, with X and Z zeroed; otherwise the full world
            // rotation.
            if(!yawOnly) {
                transform.rotation = target.transform.rotation;
            } else {
                transform.localEulerAngles = new Vector3(0f, target.transform.localEulerAngles.y, 0f);
            }
        }
    }
}
