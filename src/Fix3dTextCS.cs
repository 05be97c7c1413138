/*
 * On start, passes text through ArabicFixer, with the tashkeel and Hindu-digit flags, into this
 * object's TextMesh.
 */
using UnityEngine;
using ArabicSupport;

public class Fix3dTextCS : MonoBehaviour {

    public string text;

    public bool tashkeel = true;
    public bool hinduNumbers = true;

	void Start () {
        gameObject.GetComponent<TextMesh>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
	}
	
	void Update () {
	
	}
}
