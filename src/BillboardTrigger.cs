/*
 * When anything enters the trigger, hides this object's renderer for eight seconds, plays two
 * smash clips and puffs at the player bike; FixedUpdate shows the renderer again once that time
 * passes.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class BillboardTrigger : MonoBehaviour {

    /// <summary>
    /// -1 means no return is pending.
    /// </summary>
    private float returnTime = -1;

    void OnTriggerEnter(Collider coll) {
        returnTime = Time.time + 8;
        
        if(Motorcycle_Controller.playerCar != null) {
            Puff.makeManyPuffs( Motorcycle_Controller.playerCar.transform.position );
        }

        SoundHandler.playClip(SoundHandler.self.clip_Smashed_1, true, 1f );
        SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1f );
          
        this.renderer.enabled = false;
    }

    void FixedUpdate() {
        if(returnTime > -1 && Time.time > returnTime) {
            returnTime = -1;

            this.renderer.enabled = true;
        }
    }

}
