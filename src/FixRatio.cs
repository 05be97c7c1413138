/*
 * Rescales this object's Y from its starting scale and the screen aspect, keeping X as it is and
 * setting Z to 1.
 */
using UnityEngine;

public class FixRatio : MonoBehaviour {

    float originalRatio, originalX, originalY;
    int frameCount;

    void Start() {
        originalRatio = transform.localScale.y / transform.localScale.x;
        originalX = transform.localScale.x;
        originalY = transform.localScale.y;
    }

    void Update() {
        if (frameCount % 5 == 0) {
            float ratio = ((float)Screen.width/(float)Screen.height);
            // originalY / originalRatio equals the starting X, so newY = startX × width/height;
            // e.g. X 2 on 1920x1080 gives about 3.56.
            float newY = originalY / originalRatio * ratio;
            transform.localScale = new Vector3(transform.localScale.x, newY, 1);
        }
    }
}
