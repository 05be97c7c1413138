using UnityEngine;

/// <summary>
/// Pooled effect objects whose scale springs toward m_targetScale. resetPoolable sets the start
/// scale, the lifetime, a random yaw and the swing direction. Update then eases the scale in along
/// a cosine over a quarter turn and oscillates it with a decaying amplitude before returning the
/// object to the pool. The static helpers take objects from named pools and start them through
/// doPuff, which only resets; makeCone hands off to FlyingCone instead.
/// </summary>
public class Puff : Poolable {

	int _sign = 1;

	float _velo = 1;

	bool _finished = false;

	float _outScale = 1.0f;

	public bool m_doesScale = true;
	public bool m_isSpinner;
	public bool m_rough = true;

	public Renderer subObjectRenderer;

	public float m_targetScale = 0.98f;
	public float m_startScale = 1.0f;
	public float m_puffTime = 20.0f;
	public float m_Speed = 4.0f;
	bool _ticked;

	float _counter;

	float _endTime;

	float _initialDistance;

	void Update(){
		// The m_puffTime lifetime ends the effect even if the spring has not finished.
		if(Time.time > _endTime){
			PoolManager.unMake(gameObject);
		} else {
			if(m_doesScale == true){


				if(m_isSpinner){
					_outScale += (2.0f * m_startScale - _outScale) * Time.deltaTime;
					transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + Time.deltaTime, 0);
				}

				if(!_finished){

					if(!_ticked){
						// First phase: the counter climbs m_Speed degrees per frame up to 90,
						// about 23 frames at 4, while the cosine falls from 1 to 0 and moves the
						// scale from m_startScale to m_targetScale.
						_counter += m_Speed;
						if(_counter > 90)
						{
							_ticked = true;
							_counter = 90;
							// This is the starting amplitude for the oscillation, for example 40
							// when m_Speed is 4.
							_velo = m_Speed * 10;
						}

						float cosVal = Mathf.Cos(_counter * Mathf.Deg2Rad);

						float total = cosVal * _initialDistance; // 0 - _initialDistance ...

						_outScale = m_targetScale - total;

					} else {

						// Second phase: the counter runs from 90 to 450 degrees at double speed
						// while the amplitude shrinks by 6% per frame; once it finishes, the next
						// frame returns the object to the pool.
						_counter += m_Speed * 2;
						_velo *= 0.94f;

						// _sign depends on whether the target is above or below the start and is
						// flipped when m_rough is false, which picks the side of each swing.
						_outScale = m_targetScale + Mathf.Cos(_counter * Mathf.Deg2Rad) * _velo * _sign;

						if(_counter >= 450){
							_counter = 450;
							_finished = true;

						}

					}
					// The displayed scale is _outScale times 0.01, so the default target of 0.98
					// shows as 0.0098.
					transform.localScale = Vector3.one * _outScale * 0.01f;
				} else {
					PoolManager.unMake(gameObject);
				}
			}
		}
	}

	public override void resetPoolable ()
	{
		base.resetPoolable ();
		_outScale = m_startScale;

		transform.localScale = Vector3.one * _outScale * 0.01f;
		_endTime = Time.time + m_puffTime;

		transform.eulerAngles = new Vector3(0, Random.value * 360, 0);


		_velo = 0;
		_counter = 0;

		_initialDistance = m_targetScale - m_startScale;


		if(_initialDistance < 0){
			_sign = -1;
		} else {
			_sign = 1;
		}

		if(m_rough == false){
			_sign *= -1;
		}

		_ticked = false;
		_finished = false;
	}

	#region static
	static float rVal(){
		// Each axis gets an offset of up to 0.62 either way.
		return (Random.value - 0.5f) * 1.24f;
	}

	static Vector3 rVec(){
		return new Vector3(rVal(), rVal(), rVal());
	}

	public static void makeManyPuffs(Vector3 inPos){
		for(int i = 0; i < 4; i++){
			Puff.makePuff(inPos + rVec());
		}
	}

	public static void makePuff(Vector3 inPos){
		GameObject puffObject = PoolManager.make("puff_source");
		puffObject.transform.position = inPos;
		puffObject.GetComponent<Puff>().doPuff(inPos);
	}


	public static void makeCar(Vector3 inPos, Vector3 inDirection, Vector3 inRotation, Material[] inMaterials){


		GameObject puffObject = PoolManager.make("car_source");

		Puff p = puffObject.GetComponent<Puff>();
		p.doPuff(inPos);

		p.subObjectRenderer.materials = inMaterials;

		puffObject.transform.position = inPos;
		// The car moves under rigidbody physics while its scale animates.
		puffObject.rigidbody.velocity = inDirection;
		puffObject.rigidbody.angularVelocity = inRotation;
	}

	public static void makeCone(Vector3 inPos, Vector3 inDirection, Vector3 inRotation){
		GameObject coneObject = PoolManager.make("cone_source");
		FlyingCone p = coneObject.GetComponent<FlyingCone>();
		p.doBlip(inPos, inDirection, inRotation);
	}

	public static void makePuffWide(Vector3 inPos, Vector3 inForwardVector){
		GameObject puffObject = PoolManager.make("puff_spin_wide");
		puffObject.transform.position = inPos;
		puffObject.GetComponent<Puff>().doPuff(inPos);

		// This is set after doPuff, so it replaces the random yaw from resetPoolable.
		puffObject.transform.forward = inForwardVector;
	}

	public static void makePuffBus(Vector3 inPos, Quaternion inRotation){
		// Eight puffs are spread up to 1.24 either way on each axis, twice the makeManyPuffs
		// spread.
		for(int i = 0; i < 8; i++){
			Puff.makePuff(inPos + rVec()*2);
		}
	}
	#endregion static

	public void doPuff(Vector3 inPos){

		resetPoolable();
	}
}
