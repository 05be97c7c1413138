using UnityEngine;

/// <summary>
/// Accelerometer tilt: xPos is the sideways tilt that steers, yPos the forward and back tilt, both
/// in g as the device reports them.
/// </summary>
public class TiltQuat : MonoBehaviour
{
    public static TiltQuat self;

    public float xPos = 0;
    public float yPos = 0;

    void Start()
    {
        self = this;
    }

    void Update()
    {
        xPos = Input.acceleration.x;
        yPos = Input.acceleration.y;
    }
}
