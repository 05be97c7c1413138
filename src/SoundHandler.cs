/*
 * Plays sound effects and random chatter through AudioSource components that are added to this
 * object and kept in static lists shared by all handlers. Each Update moves the object to the main
 * camera. On the first such frame, or on the first playClip call once self is set, it adds one
 * source per chatter clip and one per named clip, each named clip with its own fixed volume.
 * playClip plays or stops every source holding a given clip, and playChatter plays one random
 * chatter source. pauseAll and unPauseAll set the pitch of every source in both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//script that keeps track of attached audio sources.
public class SoundHandler : MonoBehaviour {
	public bool logSounds = false;
	public AudioClip[] chatterClips;
	/// <summary>
	/// Guards doAddClips, which Update calls every frame, so that each handler adds its sources
	/// only once.
	/// </summary>
	private bool addedClips = false;
	
	public static SoundHandler self;
	
	/// <summary>
	/// These lists are static, so they outlive the handler that filled them and also collect
	/// sources from any later handler.
	/// </summary>
	static List<AudioSource> sources;
	static List<AudioSource> chatterSources;
	
	public AudioClip clip_typewriter ;
	public AudioClip clip_Rocket     ;
	public AudioClip clip_Ding       ;
	public AudioClip clip_Smashed_1  ;
	public AudioClip clip_Smashed_2  ;
	public AudioClip clip_Failed     ;
	public AudioClip clip_Completed  ;
	public AudioClip clip_Collected;
	public AudioClip clip_ButtonPress;
	public AudioClip clip_Cannon;
	public AudioClip clip_missile_long ;
	public AudioClip clip_StopSign     ;
	public AudioClip clip_Oil          ;
	public AudioClip clip_Cone         ;
	
	/// <summary>
	/// Volumes are fixed per clip here, so the rocket plays at 0.3 and the failure sound at 0.444
	/// of full volume.
	/// </summary>
	private void doAddClips() {
		if (!addedClips) {
			addedClips = true;
			// A destroyed handler's sources are dropped from the shared lists.
			if (sources != null) sources.RemoveAll(s => s == null);
			if (chatterSources != null) chatterSources.RemoveAll(s => s == null);
			foreach (AudioClip c in chatterClips) {
				addChatter (c);
			}
			addSource (clip_typewriter, 1.0f) ;
			addSource (clip_Rocket, 0.3f) ;
			addSource (clip_Ding, 0.6f) ;
			addSource (clip_Smashed_1, 1.0f);
			addSource (clip_Smashed_2, 1.0f);
			addSource (clip_Failed, 0.444f);
			addSource (clip_Completed, 1.0f);
			addSource (clip_Collected, 1.0f);
			addSource (clip_ButtonPress, 0.6f);
			addSource (clip_Cannon, 1.0f);
			addSource (clip_missile_long, 1.0f);
			addSource (clip_StopSign, 1.0f);
			addSource (clip_Oil, 1.0f);
			addSource (clip_Cone, 1.0f);
		}
	}
	
	/// <summary>
	/// Pauses by setting pitch to 0 instead of calling Pause, and unPauseAll restores pitch 1. A
	/// source set to any other pitch comes back at 1.
	/// </summary>
	public static void pauseAll(){
		if (sources != null) {
			foreach (AudioSource source in sources) {
				if (source != null) {
					source.pitch = 0.0f;
				}
			}
		}
		
		if (chatterSources != null) {
			foreach (AudioSource source in chatterSources) {
				if (source != null) {
					source.pitch = 0.0f;
				}
			}
		}
	}
	
	public static void unPauseAll(){
		if (sources != null) {
			foreach (AudioSource source in sources) {
				if (source != null) {
					source.pitch = 1.0f;
				}
			}
		}
		
		if (chatterSources != null) {
			foreach (AudioSource source in chatterSources) {
				if (source != null) {
					source.pitch = 1.0f;
				}
			}
		}
	}
	
	/// <summary>
	/// The sources are components of this object, so they play from the camera's position. Sources
	/// are created only once a main camera exists.
	/// </summary>
	void Update () {
		//	keep this script positioned at the game camera
		if (Camera.main != null){
			transform.position = Camera.main.transform.position;
			doAddClips();
		}
	}
	/// <summary>
	/// Until Start runs, self is null, and playClip cannot create the sources on its own.
	/// </summary>
	void Start () {
		//share global reference
		self = this ;
	}
	
	//play the given audio clip, or stop it if doPlay == false
	public static void playClip ( AudioClip inClip, bool doPlay = true, float volumeOverride = 1.0f){
		if (self != null && self.logSounds) {
			Debug.Log ("Playing clip " + inClip + " doPlay=" + doPlay + " volumeOverride= " + volumeOverride);
		}
		
		// Creates the sources lazily when a clip is requested before the first Update that sees a
		// camera.
		if (sources == null && self != null) {
			self.doAddClips();
		}
		
		if (sources != null){
			foreach (AudioSource source in sources) {
				// Every source holding the clip is played, so a clip assigned to two fields plays
				// twice.
				if (source != null && inClip != null && source.clip == inClip){
					if (doPlay){
						source.Play();
					} else {
						source.Stop();
					}
				}
			}
		}
	}
	
    public static void playChatter() {        
		if (chatterSources != null) {
			// The integer Range excludes its upper bound, so with three chatter sources the index
			// is 0, 1 or 2.
			int rndInd = UnityEngine.Random.Range(0, chatterSources.Count);
			if (chatterSources [rndInd] != null){
				chatterSources [rndInd].Play ();
			}
        }
    }
	
	//add an audio source component
	private void addChatter(AudioClip inClip) {
		AudioSource newSource = gameObject.AddComponent<AudioSource>();
		newSource.rolloffMode = AudioRolloffMode.Linear;
		newSource.playOnAwake = false;
		newSource.clip = inClip;
		if (chatterSources == null) {
			chatterSources = new List<AudioSource>();
        }
        chatterSources.Add(newSource);
	}
	
	
	//add an audio source component
	private void addSource(AudioClip inClip, float volumeOverride = 1.0f) {
		AudioSource newSource = gameObject.AddComponent<AudioSource>();
		newSource.rolloffMode = AudioRolloffMode.Linear;
		newSource.playOnAwake = false;
		// Doppler is turned off so that moving along with the camera does not shift the pitch.
		newSource.dopplerLevel = 0.0f;
		newSource.clip = inClip;
		newSource.volume = volumeOverride;
		
		if ( sources == null ) {
			sources = new List<AudioSource>();
		}
		
		sources.Add (newSource);
	}
}
