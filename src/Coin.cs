/*
 * Bobs the object up and down around its starting local position, sine amplitude 0.05, while
 * spinning it about Y at 120 degrees per second.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    Transform myChild;
    Vector3 startPos;
    float tVal;
    float bVal;

    void Awake() {
        startPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        myChild = transform;
    }

    void Update() {
        tVal += Time.deltaTime;
        bVal = Mathf.Sin(tVal * 3f) * 0.05f;
        myChild.localPosition = startPos + new Vector3(0f, bVal, 0f);
        myChild.localEulerAngles = new Vector3(-90f, tVal * 120f, 0f);

    }
}
