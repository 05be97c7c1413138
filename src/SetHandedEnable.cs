/*
 * On each enable, mirrors the local x as 1 minus x when Persistent.handed is 1 (0.2 becomes 0.8),
 * otherwise restores the original position.
 */
using UnityEngine;

public class SetHandedEnable : MonoBehaviour {

	private Vector3 StartingPosition;

	void Awake () {

		StartingPosition = transform.localPosition;

	}

	void OnEnable () {

		if (Persistent.handed == 1)
			transform.localPosition = new Vector3(1 - StartingPosition.x, StartingPosition.y, StartingPosition.z);
		else
			transform.localPosition = StartingPosition;
	
	}
}
