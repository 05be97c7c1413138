/*
 * Adds a StartPoint component to one randomly chosen object in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartPointRandomizer : MonoBehaviour {

	public List<GameObject> StartPoints = new List<GameObject>();

	// Use this for initialization
	void Start () {
		
		if (StartPoints.Count > 0) {

			// Rounding a float in 0..Count-1 gives the end entries half the chance of the inner
			// ones; with three points, index 1 gets half the picks.
			int randomPoint = Mathf.RoundToInt(Random.Range(0.0f, StartPoints.Count - 1.0f));
			
			StartPoints[randomPoint].AddComponent<StartPoint>();

		}

	}
	
}
