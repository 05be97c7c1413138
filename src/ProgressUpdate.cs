/*
 * Shows either the player's total cash or unlocked-versus-total airplane counts on a UILabel,
 * rebuilding the text every frame from the upgrade and airport managers.
 */
using UnityEngine;

public class ProgressUpdate : MonoBehaviour {

	public UILabel myFont;

	private string myLastString;
	public bool countStars = false;
	public bool countPlanes = false;

	void Awake () {

		if (myFont == null) {
			
			// Without an assigned label, searches the direct children, and if several carry one,
			// the last found is used.
			foreach (Transform tran in transform)
				
				if (tran.GetComponent<UILabel>() != null)
					
					myFont = tran.GetComponent<UILabel>();
			
		}
	}

	// Update is called once per frame
	void Update () {

		if (myFont != null) {

			string newOneToSet = "no type set";

			if (countStars) {
				
				newOneToSet = bluePrice(UpgradeManager.totalCash);
			
			} if (countPlanes) {
				
				// Checked even when countStars is set, so this text replaces the cash text.
				newOneToSet = TT.blue(AirportManager.getHighestUnlockedAirplane().ToString()) + "/" + TT.blue(AirportManager.getNumAirplanes().ToString());
			
			}

			if( myLastString != newOneToSet )
				myFont.text = newOneToSet;
			
		}
		
	}

	private string blue(string inString) {

		return TT.blue (inString);
	}

	private string bluePrice(int inVal) {
		
		return blue (TT.blue ("x") + TT.price (inVal));
	}
}
