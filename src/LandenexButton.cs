/*
 * Base button: a click, from LandenexClick polling in Update or from OnClick, plays a sound and
 * routes myString either to ControlHandler when it starts with global_ or up the hierarchy to the
 * nearest LandenexMenu via SendMessage. Debug-only buttons destroy themselves unless
 * Persistent.debugButtons is on.
 */
using UnityEngine;
using System;

using ArabicSupport;
using DarkTonic.MasterAudio;

public class LandenexButton : MonoBehaviour {

    //Used to call methods on these classes.
    [HideInInspector]
    public string functionString = "buttonPressed";

    public bool hideIngamePanel = false;
    public bool isDebug = false;

    public bool useOwnClickMethod = false;
    public bool useOnClickMethod = false;
    public LandenexClick myClick;

    public string myString;

    int clickCount = 0;

    public virtual void Start() {

		if(isDebug && (Persistent.debugButtons == false))
		{
            Destroy(gameObject);
		} else {
            myClick = GetComponent<LandenexClick>();
		}
        
    }

    public virtual void Update() {
        // Both click paths are gated on useOnClickMethod.
        if (useOnClickMethod) {
            if (myClick != null && myClick.clicked()) {
                clickCount++;
                performClick();
            }
        }
    }

    public virtual void OnClick() {
        if (useOnClickMethod) {
            performClick();
        }
    }

    public virtual void performClick() {
        SoundHandler.playClip(SoundHandler.self.clip_Cone, true, 1f );

        // The prefix must sit at position 0, so menu_global_x is sent upwards instead.
        if(myString.IndexOf( "global_" ) == 0 )
            ControlHandler.buttonPressed(myString);
        else
            sendUpwards( gameObject, myString );
    }

    /// <summary>
    /// Walks up parents until a GameObject carrying LandenexMenu is found and calls functionString
    /// on it; -666 means no int, so the string is sent instead.
    /// </summary>
    public void sendUpwards(GameObject go, string buttonString, int intVal = -666) {        
        if(go != null)
            if (go.GetComponent<LandenexMenu>()) {
            if (intVal == -666) {
                go.SendMessage(functionString, buttonString, SendMessageOptions.DontRequireReceiver);
            } else {
                go.SendMessage(functionString, intVal, SendMessageOptions.DontRequireReceiver);
            }
        } else if (go.transform.parent != null) {
            sendUpwards(go.transform.parent.gameObject, buttonString, intVal);
        } else {
            Debug.Log("message went nowhere: " + buttonString);
        }
    }
}
