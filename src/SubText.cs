/*
 * Adds a drop-shadow copy to this object's GUIText. Awake creates a sibling object named "sub"
 * with a second GUIText that copies the text, layout, font and color, uses a shared material that
 * is loaded only once, and is offset slightly from the original.
 */
using UnityEngine;

public class SubText : MonoBehaviour {
	
	[HideInInspector] public GUIText text_main ;
	[HideInInspector] public GUIText text_sub  ;
	public static Material sub_material;
	
	void Awake() {
		if (sub_material != null) {		
		} else {
			sub_material = Resources.Load<Material>("mat_magistral_black");
		}
		
		text_main = GetComponent<GUIText>();
		
		GameObject subGO = new GameObject("sub");
		
		if (transform.parent != null){
			subGO.transform.parent = transform.parent;
		}
		subGO.transform.localPosition = transform.localPosition;
		subGO.transform.localScale = transform.localScale;
		
		text_sub = subGO.AddComponent<GUIText>();
		// The text is copied only once, so any later change to text_main must also be made to
		// text_sub.
		text_sub.text = text_main.text;
		
		text_sub.anchor = text_main.anchor;
		text_sub.alignment = text_main.alignment;
		
		text_sub.pixelOffset = text_main.pixelOffset;
		text_sub.lineSpacing = text_main.lineSpacing;
		text_sub.tabSize = text_main.tabSize;
		
		text_sub.font = text_main.font;
		text_sub.material = sub_material;
		text_sub.fontSize = text_main.fontSize;
		text_sub.fontStyle = text_main.fontStyle;
		
		text_sub.color = text_main.color;
		
		// The offset moves the copy 0.002 right and 0.002 down.
		text_sub.transform.localPosition += new Vector3(0.002f, -0.002f, -0.002f);
	}
}
