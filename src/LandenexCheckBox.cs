/*
 * Toggle button: each click flips myState, swaps the on and off meshes, and sends myString with
 * _on or _off appended, through ControlHandler for global_ strings or up to the nearest menu
 * otherwise.
 */
using UnityEngine;

using ArabicSupport;
using DarkTonic.MasterAudio;

public class LandenexCheckBox : LandenexButton {

    public bool myState = false;

    public GameObject mesh_on;
    public GameObject mesh_off;

    public override void performClick() {
        setState(!myState);

        // e.g. global_music switching on sends global_music_on.
        string usedString = myString + (myState ? "_on" : "_off");

        if (myString.IndexOf("global_") == 0) {
            SoundHandler.playClip(SoundHandler.self.clip_Cone, true, 1f );

            ControlHandler.buttonPressed(usedString);
        } else {
            SoundHandler.playClip(SoundHandler.self.clip_Cone, true, 1f );
            sendUpwards(gameObject, usedString);
        }
    }

    /// <summary>
    /// Both mesh fields must be assigned, as each is switched directly.
    /// </summary>
    public void setState(bool inState) {
        myState = inState;
        mesh_on.SetActive(myState);
        mesh_off.SetActive(!myState);
    }

}
