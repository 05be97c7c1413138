/*
 * Maintains radar dots for tracked objects, using three static lists that share indices: targets,
 * dot objects and enabled flags. registerTarget appends to all three and removeTarget removes the
 * same index from each. This keeps the lists aligned. The colour of each dot is picked from the
 * first true force flag. getClosest finds the nearest uncollected hoop to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshRadar : MonoBehaviour
{
	public Material mat_yellow;
	public Material mat_green;
	public Material mat_white;	
	public Material mat_red;
	public Material mat_grey;
	public static Vector2 staticPosition;
	private Rect defaultRect;
	
	
	public static MeshRadar self;

	public GameObject planeOverlay;
	
	public static float dotScale = 1.0f;
	
    public float deltaScale = 74.0f;
	public float boundaryScalar = 0.4f;
	
	public bool doSin;
	
	public static List<GameObject> texes = new List<GameObject>();
	
	/// <summary>
	/// Index i in targetList, texes and enabledList always refers to the same target.
	/// </summary>
	public static List<GameObject> targetList = new List<GameObject>();
	public static List<bool> enabledList = new List<bool>();
	
	public GameObject needleBit;
	public GameObject otherNeedleBit;
	
	/// <summary>
	/// The large start value lets any real distance replace it; if none does, shortestObject stays
	/// null.
	/// </summary>
	private float shortestDistance = 999999;
	
	private GameObject shortestObject;
	
	private float bonkCycle;
	
	public static int frameCount = 0;
	
	// Use this for initialization
	void Start ()
	{
		self = this;
		needleBit.gameObject.SetActive(false);
		otherNeedleBit.gameObject.SetActive(false);
	}
	
	void Awake()
	{
		self = this;
	}

	
	public void getClosest()
	{
		shortestDistance = 999999;
		shortestObject = null;
		
		foreach (LoopScript go in LoopScript.activeLoops)
		{
			if (go.collectable)
			{
				checkClosest(go.gameObject);
			}
		}
	}
	
	void checkClosest(GameObject go)
	{
		if (go != null)
		{
			// This is the true distance, not the squared one.
			float distance = ( go.gameObject.transform.position - Motorcycle_Controller.self.transform.position ).magnitude;
					
			if ( distance < shortestDistance )
			{				
				shortestObject = go.gameObject;
				shortestDistance = distance;
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		gameObject.SetActive(false);
	}
	
	
	public static void registerTarget(GameObject inObj, bool forceGreen = false, bool forceWhite = false, bool forceRed = false, bool forceGrey = false, bool forceForward = false)
	{
		if (self == null)
		{
			// If no radar has set self yet, it is fetched from Persistent's radar_quad.
			self = Persistent.self.radar_quad.GetComponent<MeshRadar>();
		}

		if (self != null)
		{
			GameObject brick = PoolManager.make("radarsphere");
			
			NGUITools.AddChild( brick );        

	        brick.transform.parent = self.transform;
			
			// Appended together with texes and enabledList to keep the shared index.
			targetList.Add(inObj);
			
			
			texes.Add(brick);
			enabledList.Add(true);
			
			brick.name = inObj.name;
			brick.transform.localPosition = new Vector3(0, 0, -0.04f);
			
			brick.transform.localScale = new Vector3(1,1,1) * dotScale;
			
			brick.transform.localEulerAngles = new Vector3(0,0,0);
			
			UISprite uis = brick.GetComponent<UISprite>();
			
			// The first true flag wins, and forceForward gives grey just as forceGrey does. With
			// no flag set, the sprite keeps its own colour.
			if (forceGreen)
			{
				uis.color = Color.green;
			}
			else if (forceWhite)
			{
				uis.color = Color.white;
			}
			else if (forceRed)
			{
				uis.color = Color.red;
			}
			else if (forceGrey)
			{
				uis.color = Color.grey;
			}
			else if (forceForward)
			{
				uis.color = Color.grey;
			}
		}
	}
	
    
	public static void removeTarget(GameObject inObj)
	{
		if (inObj != null)
		{
			int objIndex = targetList.IndexOf(inObj);
			
			if (objIndex > -1)
			{
				GameObject myTex = texes[objIndex];
				
				if (myTex != null)
				{
					Destroy(myTex);
				}
				
				// The same index is removed from all three lists so they stay aligned.
				targetList.RemoveAt(objIndex);
				texes.RemoveAt(objIndex);
				enabledList.RemoveAt(objIndex);
			}
		}
	}
           
	public static void enableTarget(GameObject inObj, bool inState = true)
	{
		if (inObj != null)
		{
			int objIndex = targetList.IndexOf(inObj);
			
			if (objIndex > -1)
			{
				// Only the flag changes; the dot stays in place.
				enabledList[objIndex] = inState;
			}
		}
	}
	
	public static void clearTargets()
	{
		frameCount = 0;
		
		if (targetList != null)
		{
			// Walked backwards so each RemoveAt does not shift the entries still to be visited.
			for(int targCount = targetList.Count - 1; targCount >=0; targCount --)
			{
				removeTarget(targetList[targCount]);
			}
		}
		
		for(int texCount = 0; texCount < texes.Count; texCount ++)
		{
			if (texes[texCount] != null)
			{
				Destroy(texes[texCount]);
			}
		}
		
		// Fresh lists replace the old ones after any leftover dots are destroyed.
		targetList = new List<GameObject>();
		texes = new List<GameObject>();
		enabledList = new List<bool>();
	
	}

}
