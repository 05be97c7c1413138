using UnityEngine;

/// <summary>
/// Per-level settings reached through the static current: mode flags, tutorial text, intro and exit
/// camera targets, and weather switches.
/// </summary>
public class DeleteTestStuff : MonoBehaviour {
	public static DeleteTestStuff current;
	// Use this for initialization
	void Start () {
		if(current != null){
			Debug.LogError("DeleteTestStuff != null");
		}
		current = this;


		// Unless a level has been selected, the object destroys itself right after being assigned
		// to current.
		if(LevelManager.has_selected_one_level == false){
			Destroy(gameObject);
		} else {

		}
	}



	public static void cleanup(){
		current = null;
	}

	public bool isHoopy = true;
	public bool isTutorial;

	public bool isMissile;


	public string instructionText = "Do the thing!";
	public float dayNight = 1;

	public bool showTutorial;
	public bool showIntro;
	public bool showExit;

	public GameObject cam_intro_targpos;
	public GameObject cam_intro_looktarg;

	public GameObject cam_exit_targpos;
	public GameObject cam_exit_looktarg;


	public bool enableRain;
	public bool enableLightning;

}
