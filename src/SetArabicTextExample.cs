/*
 * On start, shapes text with ArabicFixer, with tashkeel from tash and Hindu digits always on, into
 * the GUIText.
 */
using UnityEngine;

public class SetArabicTextExample : MonoBehaviour {

    public string text;
    public bool tash;

	void Start () {
        this.gameObject.guiText.text = ArabicSupport.ArabicFixer.Fix( this.text, tash, true);
    }
	
	void Update () 
	{	
	    
	}
}
