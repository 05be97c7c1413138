/*
 * Floating text marker: doBlip resets it, stores its start position and sets the text, then Update
 * eases it upward and shrinks it until a second after the reset, when it returns to the pool.
 */
using UnityEngine;

public class Blip : Poolable {

	public float outPos;
	public float outTime;
	public float outScale = 1.0f;

	Vector3 _startPos;

	public LandenexSubText myText;

	public override void resetPoolable ()
	{
		base.resetPoolable ();

		outScale = 0.2f;
		outPos = 0;
		outTime = Time.time;


	}

	public void doBlip(string inString){
		resetPoolable();

		_startPos = transform.localPosition;

		myText.text = inString;
	}

	void Update(){
		if(Mathf.Abs(Time.time - outTime) > 1.0f){
			PoolManager.unMake(gameObject);
		} else {
			// Closes a sixth of the remaining gap to a 1.5 rise each frame: 0, then 0.25, then
			// about 0.458.
			outPos += (1.5f - outPos) / 6;
			transform.localPosition = new Vector3(_startPos.x, _startPos.y + outPos, _startPos.z);

			outScale *= 0.99f;
			transform.localScale = Vector3.one * outScale;
		}
	}
}
