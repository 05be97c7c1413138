/*
 * A pooled particle effect: on its first FixedUpdate after a reset it fast-forwards 1.4 s, plays,
 * and returns itself to the pool 2.88 s later.
 */
using UnityEngine;

public class SparkleStar : Poolable {
	float startTime;
	bool needToGetTime = true;
	void FixedUpdate () {
		if (needToGetTime){
			startTime = Time.time;
			needToGetTime = false;
		
			particleSystem.Simulate(1.4f);
			particleSystem.Play();
		}
		if ( Time.time > startTime + 2.88f ) PoolManager.unMake(gameObject);
	}
	
	public override void resetPoolable(){
		base.resetPoolable();
		particleSystem.Stop();
		needToGetTime = true;
	}
}
