/*
 * Provides the base for pooled weapons: deploy is a no-op that Missile and Stopper override, Start
 * resets a weapon not yet initialised, and isNearPlayer delegates to CObject.
 */
using UnityEngine;

public class Weapon : Poolable 
{
	public AudioSource m_AudioSource;
	protected bool initialised = false;

	public virtual void deploy(Motorcycle_Controller inTarget, Motorcycle_Controller inLaunchedBy) {

	}

	public virtual void Start() 
    {
		if (!initialised) {
			resetPoolable();
		}
	}

    protected bool isNearPlayer() {
		return CObject.s_isNearPlayer(transform);
	}

}
