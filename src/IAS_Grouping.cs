/*
 * Serializable pairing of a screen number with a list of slot ID strings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class IAS_Grouping 
{
	private List<string> _SlotIDs = new List<string>();
	
	public int ScreenID { get; set; }

	public List<string> SlotIDs { get { return _SlotIDs; } set { _SlotIDs = value; } }
}
