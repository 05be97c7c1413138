/*
 * Destroys this object when any collider on layer 8 enters its trigger.
 */
using UnityEngine;

public class SendToast : MonoBehaviour {

	public string localizationName;

	void OnTriggerEnter (Collider CollisionObj) {

		if(CollisionObj.gameObject.layer == 8) {

			Destroy(gameObject);

		}
	}
}
