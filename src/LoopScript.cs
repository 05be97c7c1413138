/*
 * Models race hoops that are meant to be flown through in id order, using static state that all
 * hoops share. reset must clear that state between races. Awake gathers the hoop's Quad and Arrow
 * children. init registers the hoop on MeshRadar, and hoop 0 starts lit and marked white.
 * FixedUpdate relights a hoop and re-marks it when it becomes current, and removes its radar dot
 * once it is passed. planeContact records a collection, counts it, flags skipped hoops and moves
 * currentId past the hoop.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopScript : MonoBehaviour 
{
	/// <summary>
	/// The id of the hoop expected next.
	/// </summary>
	public static int currentId = 0;
	public static int highestId = 0;
	public static int numCollected = 0;
	/// <summary>
	/// numCollected counts only hoops taken while current; this counter counts every first contact.
	/// </summary>
	public static int numCollectedAnyOrder = 0;
	
	/// <summary>
	/// Non-beacon hoops only; MeshRadar.getClosest scans this list.
	/// </summary>
	public static List<LoopScript> activeLoops = new List<LoopScript>();
	public static bool did_get_all_loops = false; // Getting a perfect loop for the VO
	public static bool missed_one_hoop = false; // Getting a perfect loop for the VO
	
	public List<GameObject> arrows;
	public List<GameObject> hoopQuads;
	public GameObject go_enabled;
	public GameObject go_disabled;
	
	public bool isCurrent
	{		
		get
		{
			return currentId == id;
		}
	}
	
	public static void reset()
	{
		currentId = 0;
		did_get_all_loops = false;
		highestId = 0;
		numCollected = 0;
		numCollectedAnyOrder = 0;
		missed_one_hoop = false;
		activeLoops.Clear();
	}
	
	void Awake()
	{
		foreach(Transform item in transform)
		{
			// Only direct children named Quad and their direct Quad children are collected; deeper
			// levels are ignored.
			if(item.name=="Quad")
			{
				hoopQuads.Add(item.gameObject);
				
				foreach(Transform subItem in item)
				{
					if(subItem.name=="Quad")
					{
						hoopQuads.Add(subItem.gameObject);
					}
				}
			}
		}
		
		foreach(Transform item in transform)
		{
			if(item.name=="Arrow")
			{
				arrows.Add(item.gameObject);
				
				foreach(Transform subItem in item)
				{
					if(subItem.name=="Arrow")
					{
						arrows.Add(subItem.gameObject);
					}
				}
			}
		}
	}
	
	
	public int id;
	public bool isBeacon;
	
	private bool hidSelf = false;
	void Start()
	{
		if (LevelManager.has_selected_one_level)
		{
			init(id);//must be being played with, since hoops only appear in race level
		}
		else
		{
			return; // we do not wanna run this code if we are not playing a level
		}
	}
	
	public void init(int inVal)
	{
		id = inVal;
		
		name = "PlaneHoop:" + id;
		
		if (isBeacon)
		{
			MeshRadar.registerTarget(gameObject, false, false, false);
		}
		else
		{
			// Dimmed first, so the activateMe below can relight hoop 0.
			deactivateMe();

			if (id != 0)
			{
				MeshRadar.registerTarget(gameObject, true);
			}
			else
			{
				MeshRadar.registerTarget(gameObject, false, true);
			}
			// Guards against a second init adding the hoop twice.
			if (activeLoops.IndexOf(this) == -1)
			{
				activeLoops.Add(this);
			}

			if (id > highestId)
				highestId = id;
		}
		if (id == 0)
		{
			activateMe();
		}
	}
	
	
	private bool lastCurrent = false;
	void FixedUpdate()
	{
		if (!isBeacon)
		{
			// Rising edge: this runs once, on the step where currentId reaches this id.
			if (isCurrent && !lastCurrent)
			{
				// incoming blip
				activateMe();
				MeshRadar.removeTarget(gameObject);
				MeshRadar.registerTarget(gameObject, false, true);
			}
			
			if (currentId > id)
			{
				// hidSelf makes the radar removal happen only once per hoop.
				if (!hidSelf)
				{
					hidSelf = true;
					MeshRadar.removeTarget(gameObject);
				}
			}
		}
		
		lastCurrent = isCurrent;
	}	

	void activateMe()
	{
		foreach (GameObject g in hoopQuads)
		{
			if (g != null)
			{
				g.SetActive(true);			
				if (g.renderer != null && g.renderer.material != null)
				{
					g.renderer.material = LoopManager.self.mat_loop_enabled;
				}
			}
		}
		
		// Arrows show only for hoop 0, while deactivateMe hides them for every hoop.
		if (id == 0)
		{
			foreach (GameObject g in arrows)
			{
				g.SetActive(true);
			}
		}
	}

	void deactivateMe()
	{
		foreach (GameObject g in hoopQuads)
		{
			if (g != null && g.renderer != null && g.renderer.material != null)
			{
				g.renderer.material = LoopManager.self.mat_loop_disabled;
			}
		}
		foreach (GameObject g in arrows)
		{
			g.SetActive(false);
		}
	}
	
	public bool collectable
	{
		get
		{
			return !already_got_me;
		}
	}
	
	private bool already_got_me = false;
	public void planeContact()
	{
		if (isBeacon)
		{
			return;
		}
		if (Motorcycle_Controller.self.goodToGo && !already_got_me)
		{			
			if (!already_got_me)
			{
				numCollectedAnyOrder ++;
			}
			
			if (!isCurrent && !already_got_me)
			{
				// Touching a hoop other than the current one means at least one hoop was skipped.
				missed_one_hoop = true;
			}
			
			already_got_me = true;
			
			// Reassigned on every collection, so it stays true only if the last collection was the
			// highest hoop taken while current.
			did_get_all_loops = isCurrent && id == highestId;
			
			SoundHandler.playClip(SoundHandler.self.clip_Cone, true);
			deactivateMe();
			
			if (isCurrent)
			{
				numCollected ++;
			}
			
			// Progress never moves back to a ring behind the furthest one collected.
			if (id + 1 > currentId)
			{
				// Example: with currentId 2, collecting hoop 4 sets it to 5, and hoops 2 and 3
				// drop off the radar on their next FixedUpdate.
				currentId = id + 1;
			}
		}
	}
}
