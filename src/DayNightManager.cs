/*
 * Holds one day/night lighting value, pushes it into material arrays as the _Lighting float, and
 * swaps the skybox between day and night materials. The static helpers act on the single
 * registered instance and do nothing when there is none. When the level enables lightning and the
 * bike is ready, Update schedules a strike 20 to 40 seconds ahead and plays it as six timed steps
 * that lift the lighting above its pre-strike value and then restore it. In demo mode the value
 * instead cycles between dayMin and dayMax.
 */
using UnityEngine;

public class DayNightManager : MonoBehaviour {
	
	public static DayNightManager self = null;
	// Use this for initialization
	void Start () {

		// A second instance is logged but still replaces the first in self.
		if(self != null){
			Debug.LogError("Duplicate DayNightManager instance...");
		}

		self = this;

	}

	public Renderer skyboxCam;
	public Material dayMaterial;
	public Material nightMaterial;

	public float dayNight = 0.5f;

	public float dayMin = 0.25f;
	public float dayMax = 1.0f;

	/// <summary>
	/// -1 means no strike is scheduled.
	/// </summary>
	float nextStrikeTime = -1;

	public bool demo;

	/// <summary>
	/// Each LB time is when one flash step fires, and -1 marks a step that is done or unscheduled.
	/// </summary>
	float LB1Time = -1;
	float LB2Time = -1;
	float LB3Time = -1;
	float LB4Time = -1;
	float LB5Time = -1;
	float LB6Time = -1;

	/// <summary>
	/// Flash steps are offsets from this value, and the last step restores it.
	/// </summary>
	float originalDayNight;

	bool lightningInProgress = false;

	public float dayNightThreshold = 0.7f;

	public Material[] halfList;
	public Material[] fullList;
	public Material[] inverseList;


	void Update(){
		if(enabled && demo){
			if(demo){
				// Maps the sine from -1..1 to 0..1 and then into dayMin..dayMax; with the
				// defaults, a peak gives 1.0 and a trough gives 0.25.
				dayNight = Mathf.Sin(Time.time * .5f);
				dayNight += 1;
				dayNight *= 0.5f;


				float range = dayMax - dayMin;
				dayNight *= range;
				dayNight += dayMin;
			}
			updateValues();
		}

		if(enabled && Motorcycle_Controller.self.goodToGo){

			if(DeleteTestStuff.current != null && DeleteTestStuff.current.enableLightning){
				if(!lightningInProgress){
					// The random delay is drawn only when no strike is pending, so it is not
					// redrawn every frame.
					if(nextStrikeTime == -1){
						float nextTime = 20;
						nextTime += (20 * Random.value);
						nextStrikeTime = Time.time + nextTime;
					}
				}

				if(lightningInProgress == false && Time.time > nextStrikeTime && (nextStrikeTime != -1)){
					nextStrikeTime = -1;
					doLightning();
				}
			}

			// Steps are checked one by one, so several overdue steps can run in the same frame,
			// and the last of them sets the value that stays.
			if(LB1Time > -1 && Time.time > LB1Time){
				LB1Time = -1;
				setTime(originalDayNight + 0.25f);
			}
			if(LB2Time > -1 && Time.time > LB2Time){
				LB2Time = -1;
				setTime(originalDayNight);
			}
			if(LB3Time > -1 && Time.time > LB3Time){
				LB3Time = -1;
				setTime(originalDayNight + 0.5f);
			}
			if(LB4Time > -1 && Time.time > LB4Time){
				LB4Time = -1;
				setTime(originalDayNight + 0.4f);
			}
			if(LB5Time > -1 && Time.time > LB5Time){
				LB5Time = -1;
				setTime(originalDayNight + 0.28f);
			}
			if(LB6Time > -1 && Time.time > LB6Time){
				LB6Time = -1;
				setTime(originalDayNight);	
				// Clearing the flag lets the scheduler above draw the next strike.
				lightningInProgress = false;
			}
		}
	}

	public static void cleanup(){

		if(self != null){
			self.LB1Time = -1;
			self.LB2Time = -1;
			self.LB3Time = -1;
			self.LB4Time = -1;
			self.LB5Time = -1;
			self.LB6Time = -1;
			self.nextStrikeTime = -1;
			self.lightningInProgress = false;
			// Clears pending flash steps, any scheduled strike and a flash in progress, then returns
			// the skybox to day.
			setDay();
		}

	}

	public static void doLightning(){
		if(self != null){
			self.doLightingBolt();
		}
	}

	void doLightingBolt(){
		SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1.0f);
		lightningInProgress = true;
		// This is captured before any flash step changes dayNight.
		originalDayNight = dayNight;

		LB1Time = Time.time;
		LB2Time = Time.time + 0.05f;
		LB3Time = Time.time + 0.20f;
		LB4Time = Time.time + (0.28f);
		LB5Time = Time.time + 0.34f;
		LB6Time = Time.time + 0.38f;
		nextStrikeTime = -1;
	}


	public static void setNormalised(float inVal){
		if(self != null){

			float range = self.dayMax - self.dayMin;
			// Maps 0..1 onto dayMin..dayMax; for example, 0.5 with the defaults gives 0.5 * 0.75 +
			// 0.25 = 0.625.
			float bitVal = inVal * (range) + self.dayMin;
			setTime(bitVal);
		}
	}

	public static void setTime(float inVal){
		if(self != null){
			// Any explicit set stops demo cycling.
			self.demo = false;
			self.dayNight = inVal;
			self.updateValues();
		}
	}

	public void updateValues(){
			// At 0.625, the half materials get 0.3125, the full materials get 0.625 and the
			// inverse materials get 0.375.
			foreach(Material m in halfList){
				m.SetFloat("_Lighting", dayNight * 0.5f);
			}

			foreach(Material m in fullList){
				m.SetFloat("_Lighting", dayNight * 1.0f);
			}

			foreach(Material m in inverseList){
				m.SetFloat("_Lighting", 1 - dayNight);
			}
		
	}

	public static void setNight(){
		if(self != null){

			if(LevelManager.currentLevelID == 1){
				// Update acts on this five-second strike only when lightning is enabled for the
				// level.
				self.nextStrikeTime = Time.time + 5f;
			}

			self.skyboxCam.material = self.nightMaterial;

		}
	}

	public static void setDay(){
		if(self != null){

			self.skyboxCam.material = self.dayMaterial;

		}
	}

}
