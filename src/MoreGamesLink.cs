/*
 * Copies the inspector-set link into StaticBits.moreGamesURL when the component starts.
 */
using UnityEngine;

public class MoreGamesLink : MonoBehaviour {
	
	public string moreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";
	
	// Use this for initialization
	void Start () {
	
		StaticBits.moreGamesURL = moreGamesURL;
	}
}
