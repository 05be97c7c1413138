using UnityEngine;

/// <summary>
/// On-screen stick. A touch that starts within radius pixels of the stick's screen position takes
/// it; posx/posy are the finger's offset over radius, clamped to the unit circle, until the finger
/// lifts. The throttle stick rests at the bottom (posy -1), the steering stick in the middle.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    public float posx = 0;
    public float posy = 0;
    public bool fingerDown = false;

    public float radius = 100;
    public bool restsAtBottom = false;

    int fingerId = -1;
    bool centreDirty = true;
    Vector2 centre;

    void Start()
    {
        reset();
    }

    /// <summary>
    /// Full deflection up, as the keyboard and gamepad throttle buttons push it.
    /// </summary>
    public void pushup(bool inVal)
    {
        posx = 0;
        posy = 1;
    }

    public void reset()
    {
        posx = 0;
        posy = restsAtBottom ? -1 : 0;
        fingerDown = false;
        fingerId = -1;
    }

    /// <summary>
    /// The stick moved (a handedness switch), so its screen position is read again.
    /// </summary>
    public void dirtyFlagDirty()
    {
        centreDirty = true;
    }

    void Update()
    {
        if (centreDirty)
        {
            Camera cam = LandenexCam.cam != null ? LandenexCam.cam : Camera.main;
            if (cam != null)
            {
                Vector3 screen = cam.WorldToScreenPoint(transform.position);
                centre = new Vector2(screen.x, screen.y);
                centreDirty = false;
            }
        }

        foreach (Touch t in Input.touches)
        {
            Vector2 offset = new Vector2(t.position.x - centre.x, t.position.y - centre.y);

            if (fingerId == -1 && t.phase == TouchPhase.Began && offset.x * offset.x + offset.y * offset.y <= radius * radius)
                fingerId = t.fingerId;

            if (t.fingerId != fingerId)
                continue;

            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                reset();
                return;
            }

            fingerDown = true;
            posx = offset.x / radius;
            posy = offset.y / radius;
            float length = Mathf.Sqrt(posx * posx + posy * posy);
            if (length > 1)
            {
                posx /= length;
                posy /= length;
            }
            return;
        }

        if (fingerId != -1)
            reset();
    }
}
