using UnityEngine;
using System.Collections.Generic;

public class Fire : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Registers this fire as a radar target with every flag off.
		MeshRadar.registerTarget(gameObject, false, false, false, false, false);

		fireList.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static List<Fire> fireList = new List<Fire>();
	public static void clearList(){
		// Destroys each fire still alive, then starts a fresh list.
		for(int i = fireList.Count - 1; i >= 0; i--){
			if(fireList[i] != null){
				Destroy(fireList[i].gameObject);
			}
		}
		fireList = new List<Fire>();
	}
}
