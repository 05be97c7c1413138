using UnityEngine;

/// <summary>
/// Pooled flying cone: doBlip places it and sets its velocity and spin, then Update makes it fall,
/// spin and shrink until m_TimeoutTime seconds pass and it returns to the pool.
/// </summary>
public class FlyingCone : Poolable {

	float _endTime;

	public float m_TimeoutTime = 5;

	Vector3 _velocity = Vector3.zero;
	Vector3 _rotation = Vector3.zero;

	public override void resetPoolable(){
		base.resetPoolable();

	}

	public void doBlip(Vector3 inPos, Vector3 inVelocity, Vector3 inRotation){
		resetPoolable();

		_velocity = inVelocity;
		_rotation = inRotation;

		_endTime = Time.time + m_TimeoutTime;
		transform.localScale = Vector3.one;

		transform.position = inPos;
	}

	void Update(){

		// Gravity is scaled by deltaTime, but velocity and rotation are applied as per-frame
		// steps.
		_velocity += Vector3.up * Time.deltaTime * -0.1f;
		transform.position += _velocity;

		transform.localEulerAngles += _rotation;
		transform.localScale *= 1 - Mathf.Clamp01(Time.deltaTime * 0.5f);

		if(Time.time > _endTime){
			PoolManager.unMake(gameObject);
		}
	}

}
