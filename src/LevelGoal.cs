/*
 * Exposes the most recently awakened instance through the static Instance.
 */
using UnityEngine;

public class LevelGoal : MonoBehaviour 
{	
	public static LevelGoal Instance;
	
	private void Awake()
	{
		Instance = this;
	}
}
