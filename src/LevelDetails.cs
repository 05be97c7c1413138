/*
 * Holds the active level in the static self and runs two static lists of CObjects. While playing,
 * each fixed step activates objects near the player car and ticks the active ones. Start does
 * nothing unless a level has been selected. It loads scene 1 additively when Persistent is
 * missing, reports loading as complete, and otherwise deletes a level it finds left in the scene.
 * loadVehicles spawns a vehicle for each active start point. DeleteLevelAndObjects destroys the
 * flagged objects and the level itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelDetails : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared by DeleteLevelAndObjects; loadVehicles and getCar need it.
	/// </summary>
	public static LevelDetails self;
	public int m_levelID;
	public GameObject[] m_startPoints;
	public List<Motorcycle_Controller > spawnedCars = new List<Motorcycle_Controller>();
	/// <summary>
	/// Activation radius in world units; it is compared squared, so 80 becomes 6400.
	/// </summary>
	public static int CObjectDistance = 80;
	static List<CObject> _objectList = new List<CObject>();
	/// <summary>
	/// DeleteLevelAndObjects neither clears nor destroys these, so they outlive level changes. tick
	/// also handles them without the m_isCollectable check.
	/// </summary>
	static List<CObject> _persistentObjectList = new List<CObject>();

	void OnValidate()
	{
	}

	public void Start()
	{
		if (!LevelManager.has_selected_one_level)
			return;
		
		self = this;
		if (Persistent.self == null)
		{
			Debug.Log("Loading game around level: " + gameObject);
			// Brings in the shared scene when a level scene starts on its own.
			Application.LoadLevelAdditive(1);
		}

		if (LevelManager.loading)
		{
			Debug.Log("level loaded, calling complete: " + gameObject);
			LevelManager.LoadingComplete();
		}
		else if (Persistent.forceTestLevels)
		{
			Debug.LogWarning("Test level left in scene " + gameObject);
		}
		else
		{
			Debug.LogWarning("Rogue Level left in scene " + gameObject);
			// A level found in the scene that is neither being loaded nor a test level is removed
			// along with its registered objects.
			DeleteLevelAndObjects();
		}
	}


	void FixedUpdate()
	{
		if (LevelManager.playing)
		{
			tick();
		}
	}	
	
	public static void RegisterPersistentObject(CObject inObject)
	{
		// A duplicate is logged and not added, so an object is reset and ticked once per pass.
		if (!_persistentObjectList.Contains(inObject))
		{
			_persistentObjectList.Add(inObject);
		}
		else
		{
			Debug.LogError("RegisterPersistentObject: Attempt to add dupliate object: " + inObject);
		}
	}
	
	public static void RegisterObject(CObject inObject)
	{
		if (!_objectList.Contains(inObject))
		{
			_objectList.Add(inObject);
		}
		else
		{
			Debug.LogError("RegisterObject: Attempt to add duplicate object: " + inObject);
		}
	}

	public static void ResetObjects()
	{
		foreach (CObject o in _objectList)
		{
			if (o != null)
			{
				o.ResetObject();
			}
		}
		
		foreach (CObject o in _persistentObjectList)
		{
			if (o != null)
			{
				o.ResetObject();
			}
		}
	}

	public static void DeleteLevelAndObjects()
	{
		foreach (CObject o in _objectList)
		{
			if (o != null && o.m_mustDestroyOnClear)
			{
				// Renamed and disabled before DestroyImmediate. Objects without
				// m_mustDestroyOnClear survive but are still dropped from the list below.
				o.name += "destroyed";
				o.gameObject.SetActive(false);
				
				Object.DestroyImmediate(o.gameObject);
			}
		}
		
		_objectList.Clear();

		if (LevelDetails.self != null)
		{
			// The spawned vehicles are not children of the level, so they go with it here.
			foreach (Motorcycle_Controller car in LevelDetails.self.spawnedCars)
			{
				if (car != null)
					Object.DestroyImmediate(car.gameObject);
			}
			Object.DestroyImmediate(LevelDetails.self.gameObject);
		}
		LevelDetails.self = null;
	}


	public static void init()
	{
		loadVehicles();
	}

	public static void loadVehicles()
	{
		if (self!=null)
		{
			// Reset car list to avoid duplicates
			self.spawnedCars = new List<Motorcycle_Controller>();
			
			// Counts only active start points, so ids run 0..n-1 in start-point order and pick
			// each competitor from RaceManager.
			int carId = 0;
			foreach (GameObject starter in self.m_startPoints)
			{
				if (starter.activeSelf == true)
				{
					string resPath = "MAINBOOTY_police1";
										
					int compCar = RaceManager.getCharacterForCompetitor(carId);
					Airplane airObj = AirportManager.airplaneFromId(compCar);
					resPath = airObj.resString;
					

					GameObject car = Instantiate(Resources.Load(resPath, typeof(GameObject))) as GameObject;
					// Spawned one unit above the start point.
					car.transform.position = starter.transform.position + Vector3.up;
					car.transform.eulerAngles = starter.transform.eulerAngles;
					car.name = car.name + carId;
					car.GetComponent<Motorcycle_Controller>().myID = carId;
					
					// Only the third spawned vehicle (id 2) gets a head start of 6.
					if (carId==2)
					{
						car.GetComponent<Motorcycle_Controller>().headStartAmount = 6;
					}
					
					carId++;
					self.spawnedCars.Add(car.GetComponent<Motorcycle_Controller>());
				}
			}
			
			// Applied after every vehicle exists so the setting reaches all of them.
			RaceManager.hideAI(RaceManager.isAIHidden);
			
		}
		else
		{
			Debug.LogError("LevelDetails.loadVehicles(): No self, has not initialised!");
		}
	}

	public static void tick()
	{
		if (Motorcycle_Controller.playerCar != null)
		{
			foreach (CObject o in _objectList)
			{
				if (o != null && o.m_isCollectable)
				{
					float distance = (o.transform.position-Motorcycle_Controller.playerCar.transform.position).sqrMagnitude;
					// Example: an object 60 units away gives 3600 < 6400 and is activated; one at
					// 90 gives 8100 and is deactivated.
					bool pointBlank = distance < CObjectDistance*CObjectDistance;
					if (pointBlank)
					{
						o.Activate();
					}
					else
					{
						o.Deactivate();
					}
					
					// Checked after Activate/Deactivate, so an object only ticks once it is within
					// range.
					if (o.m_active)
					{
						o.Tick();
					}
				}
			}
			
			foreach (CObject o in _persistentObjectList)
			{
				if (o != null)
				{
					float distance = (o.transform.position-Motorcycle_Controller.playerCar.transform.position).sqrMagnitude;
					bool pointBlank = distance < CObjectDistance*CObjectDistance;
					if (pointBlank)
					{
						o.Activate();
					}
					else
					{
						o.Deactivate();
					}
					
					if (o.m_active)
					{
						o.Tick();
					}
				}
			}
		}
	}
	
	public static CObject findNearestPickup(GameObject inSourceObject, float inMinDistance)
	{
		// -1 means that no candidate has been found yet.
		float 	minDistance = -1.0f;
		CObject pickup = null;
		float minDistanceSqr = inMinDistance * inMinDistance;

		foreach (CObject o in _objectList)
		{
			if (o!= null && o.m_isCollectable && o.m_state == CObject.CObjectState.CObjectState_Idle)
			{
				float distance = (o.transform.position - inSourceObject.transform.position).sqrMagnitude;
				
				// inMinDistance acts as a search radius. With 10, squared distances of 25 and 64
				// both qualify and the one at 25 wins; if none qualify, null is returned.
				if (distance < minDistanceSqr) 
				{
					if (distance < minDistance || minDistance  == -1.0f) 
					{
						pickup = o;
						minDistance = distance;
					}
				}
			}
		}
		
		return pickup;
	}
	
	public static Motorcycle_Controller getCar(int inCar)
	{
		// An index at or past Count, or a missing self, yields null.
		if (self != null && self.spawnedCars != null && self.spawnedCars.Count > inCar)
		{
			return self.spawnedCars[inCar];
		}
		
		return null;
	}
}
