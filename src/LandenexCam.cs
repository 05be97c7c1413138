using UnityEngine;

public class LandenexCam : MonoBehaviour {

    public static LandenexCam self;
    public static Camera cam;

    // Use this for initialization
    void Start() {
        // A duplicate is logged but still takes over, so the last camera to start wins.
        if (self != null) {
            Debug.LogError("More than one LandenexCam in scene");
        }
        self = this;

        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update() {

    }
}
