/*
 * Detects a device shake from the accelerometer. Each frame a low-pass average follows the raw
 * reading, and when the squared difference between them reaches the threshold a flag is latched.
 * Reading wasShaken returns and clears that flag, so each latch is reported once.
 */
using UnityEngine;

public class LandenexJoystick : MonoBehaviour
{
    private static float accelerometerUpdateInterval = (1.0f / 60.0f);
    private static float lowPassKernelWidthInSeconds = 1.0f;
    private static float shakeDetectionThreshold = 1.0983039f;

    /// <summary>
    /// (1/60)/1 ≈ 0.0167, so each frame moves the average about 1.7% toward the current reading,
    /// whatever the real frame time.
    /// </summary>
    private float lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
    private Vector3 lowPassValue = Vector3.zero;
    private Vector3 acceleration = Vector3.zero;
    private Vector3 deltaAcceleration = Vector3.zero;

    bool cachedValue = false;

    public bool wasShaken
    {
        get
        {
            if (cachedValue)
            {
                cachedValue = false;
                return true;
            }
            return false;
        }
    }

    void Update()
    {
        checkShake();
    }

    void checkShake()
    {
        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        deltaAcceleration = acceleration - lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            Debug.Log("Shake event!");
            cachedValue = true;
        }
    }
}
