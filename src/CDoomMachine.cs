/*
 * A CObject that spins its rigidbody at a fixed angular velocity on each Tick, plays a random
 * smash clip on collisions and a ding on trigger entry, and moves back to its start position on
 * reset. Tick uses the rigidbody cached in Start.
 */
using UnityEngine;
using System;

using DarkTonic.MasterAudio;

public class CDoomMachine : CObject
{
    Rigidbody mRigidbody;
    Transform mTransform;
    
    public float spinForce = 1000;
    public Vector3 spinAxis = Vector3.up;
    
    bool reapply_heading_on_next_frame;

    private float lastTime = -1;

	
    public override void Start()
    {
        base.Start();

        mRigidbody = this.rigidbody;
        mTransform = this.transform;
    }


	void OnCollisionEnter(Collision inCol)
	{
		if( UnityEngine.Random.value > 0.5f )
			SoundHandler.playClip(SoundHandler.self.clip_Smashed_1, true, 1f );
		else
			SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1f );
	}

	void OnTriggerEnter (Collider obj) {
        if (Time.time > lastTime)
        {
            SoundHandler.playClip(SoundHandler.self.clip_Ding, true, 1f);
            // The ding is rate-limited: another one plays only after 0.6 seconds have passed.
            lastTime = Time.time + 0.6f;
        }
    }

    public override void Tick(){
        base.Tick();

        // Sets the velocity outright every tick, so any spin that collisions add is overwritten;
        // e.g. axis up with force 1000 asks for 1000 about Y.
        mRigidbody.angularVelocity = spinAxis * spinForce;
    }

    public override void ResetObject() {
        base.ResetObject();
        transform.position = _startPos;
    }
}
