/*
 * Drives the vehicle-select screen shown in the hangar. The prev/next buttons step through the
 * vehicles with wrap-around, and each step points the camera at the shared display model and
 * stores the choice in AirportManager.selectedAirplaneId. If the vehicle's texture is already
 * cached, showPlane fills in the name, description and buttons straight away. Otherwise a loading
 * indicator is shown and safeUpdate calls showPlane a few frames later. showPlane shows the play
 * button for unlocked vehicles, and for locked ones shows the buy button with a price or a locked
 * label.
 */
using UnityEngine;
using System;

public class Landenex_VSelect : LandenexMenu {
	public GameObject loadingObject;
	/// <summary>
	/// Set by every selection change to the Motorcycle_Fake on the shared display object, and used
	/// by showPlane to apply the texture.
	/// </summary>
	public static Motorcycle_Fake currentPlane = null;
	public static bool isShowing;

	public GameObject btn_play;
	public GameObject btn_debug_play;

	public LandenexSubText txt_name;
	public LandenexSubText txt_description;
	public LandenexSubText txt_unavailable;
	public LandenexSubText txt_static_YOUNEED;
	public LandenexSubText txt_static_LOCKED;

	public GameObject sub_unavailable;
	public GameObject btn_buy;

	public GameObject hangar;

	public GameObject extraLight1;
	public GameObject extraLight2;
	public GameObject extraLight3;

	public GameObject flare;

	/// <summary>
	/// Raw index, which can briefly sit out of range after ++ or --; wrap() pulls it back.
	/// </summary>
	int m_selectedPlane = 0;
	bool setOffsetOnce = false;
	/// <summary>
	/// Frame countdown for a deferred showPlane; -1 means nothing is pending.
	/// </summary>
	int loadingVisible = -1;

	public GameObject displayPlanes {
		get {
			return Persistent.self.fakePlane;
		}
	}

	/// <summary>
	/// Only ids 1 to 4 have their own names; 0, negatives and anything above 4 all give
	/// "plane_jet".
	/// </summary>
	public string getResourceNameForID(int inID){
		switch(inID){
		default:
			return "plane_jet";
		case 1:
			return "plane_BAE146";
		case 2:
			return "plane_707";
		case 3:
			return "plane_a320";
		case 4:
			return "plane_747";
		}
	}

	/// <summary>
	/// selectedPlane++ reads through the getter, which wraps first, then the setter wraps the new
	/// value. With 5 vehicles, ++ at index 4 stores 5, which wraps to 0, and -- at 0 stores -1,
	/// which wraps to 4.
	/// </summary>
	int selectedPlane {
		set {
			TextureCache.unloadUnused();
			m_selectedPlane = value;
			wrap();

			currentPlane = Persistent.self.fakePlane.GetComponent<Motorcycle_Fake>();

			Persistent.self.fakePlane.GetComponent<Rigidbody>().isKinematic = true;
			CameraFollow2D.self.camPosTarget = Persistent.self.fakePlane.transform;
			CameraFollow2D.self.camLookTarget = Persistent.self.fakePlane.transform;

			// Set before preShowPlane, because showPlane reads the title and description through
			// AirportManager.selectedAirplane.
			AirportManager.selectedAirplaneId = m_selectedPlane;
			Persistent.self.fakePlane.gameObject.SetActive(true);
			preShowPlane(m_selectedPlane);
		}
		get {
			wrap();
			return m_selectedPlane;
		}
	}

	/// <summary>
	/// With an uncached texture, loadingVisible = 2 makes safeUpdate count 2, 1, 0, -1 and call
	/// showPlane on the third update.
	/// </summary>
	void preShowPlane(int inVal){
		if(TextureCache.hasCached(AirportManager.airplaneFromId(inVal).myTextureString)){
			showPlane(inVal);
		} else {
			TextureCache.getTexture(AirportManager.airplaneFromId(inVal).myTextureString);
			loadingVisible = 2;
			loadingObject.SetActive(true);
		}
	}

	void showPlane(int inVal){
		btn_play.SetActive(isPlaneAvailable);
		btn_buy.SetActive(!isPlaneAvailable);

		if(btn_debug_play){
			btn_debug_play.SetActive(!isPlaneAvailable && Persistent.debugButtons);
		}

		sub_unavailable.SetActive(!isPlaneAvailable);

		if(!isPlaneAvailable){
			// A cost of -1 marks a vehicle that cannot be bought; it shows the LOCKED label
			// instead of a price.
			int netCost = AirportManager.airplaneFromId(m_selectedPlane).cost;
			string cost1 = redPrice(netCost);
			txt_unavailable.text = cost1;


			if(netCost == -1){
				txt_unavailable.gameObject.SetActive(false);
				txt_static_LOCKED.gameObject.SetActive(true);
				txt_static_YOUNEED.gameObject.SetActive(false);
			} else {
				txt_unavailable.gameObject.SetActive(true);
				txt_static_LOCKED.gameObject.SetActive(false);
				txt_static_YOUNEED.gameObject.SetActive(true);
			}
		}
		// Builds a 1-based counter before the title, e.g. index 1 of 5 gives "(2/5) " with both
		// numbers colour-tagged.
		txt_name.text = "("+TT.blue((m_selectedPlane+1)+"")+"/"+TT.blue(AirportManager.getNumAirplanes()+"")+") "+AirportManager.selectedAirplane.title;
		txt_description.text = AirportManager.selectedAirplane.description;

		// Trail objects are shown only for the vehicle at index 0 and hidden for all others.
		showTrails(0, m_selectedPlane == 0);


		currentPlane.setTexture(inVal);
	}

	/// <summary>
	/// Searches only the children and grandchildren of the display object, and toggles every one
	/// whose name contains "trail" in any letter case.
	/// </summary>
	public void showTrails(int index, bool inVisible){
		if(Persistent.self.fakePlane != null){
			Transform t1 = Persistent.self.fakePlane.transform;
			foreach(Transform t in t1.transform){
				foreach(Transform i in t.transform){
					if(i.name.ToLower().IndexOf("trail") > -1){
						i.gameObject.SetActive(inVisible);
					}
				}

			}
		}
	}

	string blue(string inString){
		return TT.blue(inString);
	}

	string red(string inString){
		return TT.red(inString);
	}

	string bluePrice(int inVal){
		return blue(TT.blue("x")+TT.price(inVal));
	}

	/// <summary>
	/// A red "x" followed by the grouped price from TT.price, with the whole string wrapped in the
	/// blue tag.
	/// </summary>
	string redPrice(int inVal){
		return blue(TT.red("x")+TT.price(inVal));
	}


	/// <summary>
	/// Goes through the selectedPlane getter, so the index is wrapped before the unlock check.
	/// </summary>
	bool isPlaneAvailable{
		get{
			return UpgradeManager.isAirplaneUnlocked(selectedPlane);
		}
	}

	/// <summary>
	/// Corrects one step out of range: any negative index becomes the last vehicle and any index at
	/// or above the count becomes 0.
	/// </summary>
	void wrap(){
		if(m_selectedPlane < 0){
			m_selectedPlane = AirportManager.getNumAirplanes()-1;
		}
		if(m_selectedPlane >= AirportManager.getNumAirplanes()){
			m_selectedPlane = 0;
		}
	}

	public static void show(){
		LandenexManager.show("landenex_vselect");
	}

	bool firstRun = true;

	/// <summary>
	/// The level is cleared and the hangar enabled before assigning selectedPlane. That assignment
	/// sets the camera targets, which doChase then uses.
	/// </summary>
	public override void popUp(){
		flare.gameObject.SetActive(false);
		LevelManager.ClearLevel(false);
		isShowing = true;
		CameraFollow2D.self.menumode = false;
		if(hangar){
			hangar.gameObject.SetActive(true);
		}
		selectedPlane = AirportManager.selectedAirplaneId;
		CameraFollow2D.self.doChase(true);
		base.popUp();
	}

	public override void didPopUp ()
	{
		base.didPopUp ();
		fixedFrameCount = 0;
	}

	public override void popDown (bool forced)
	{
		flare.gameObject.SetActive(true);
		base.popDown (forced);
		isShowing = false;
		if(hangar){
			hangar.gameObject.SetActive(false);
		}
		CameraFollow2D.self.menumode = true;
		// Cancels any pending deferred showPlane so it cannot fire after the menu has closed.
		loadingVisible = -1;
	}
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		if(inString == "next"){
			selectedPlane ++;
		}
		if(inString == "prev"){
			selectedPlane --;
		}

		if(inString == "play"){
			LevelManager.ShowBrief(LevelManager.levelCache);
		}

		if(inString == "back"){
			Landenex_LevelSelectSimple.show(false, false);
		}
		if(inString == "buy"){
			SoundHandler.playClip(SoundHandler.self.clip_Ding, true, 1.0f);
			// The purchase id ends in the zero-based vehicle index, e.g.
			// "flyplane_unlock_vehicle_2" for the third vehicle.
			Landenex_Purchase.show(false, "flyplane_unlock_vehicle_"+m_selectedPlane);
		}

		if(inString == "shop"){
			LandenexManager.self.showMenu("landenex_shop", false, "landenex_vselect");
		}
	}

	/// <summary>
	/// Reopens this menu through messageBoxComplete.
	/// </summary>
	void HandleHandleokFunctioninOKFunction(){
		messageBoxComplete();
	}

	public void messageBoxComplete(){
		LandenexManager.self.showMenu("landenex_vselect", true, string.Empty);
	}

	public override void safeUpdate ()
	{
		// Runs once per component lifetime and hides the loading indicator on the first update.
		if(firstRun){
			firstRun = false;
			if(loadingObject){
				loadingObject.gameObject.SetActive(false);
			}
		}

		Persistent.checkEscapeKeyForExitScreen();

		// GetKey fires on every frame the key is held, so "play" repeats while Return or Space
		// stays down, but only while the play button is active.
		if(Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space)){
			if(btn_play.gameObject.activeSelf){
				buttonPressed("play");
			}
		}
		// Turns the camera orbit at 14.2 units per second of SolidTime.deltaTime, e.g. 0.5 s
		// subtracts 7.1.
		CameraFollow2D.orbitOffset += SolidTime.deltaTime * -14.2f;

		if(loadingVisible > -1){
			loadingVisible--;
			if(loadingVisible == -1){
				loadingObject.gameObject.SetActive(false);
				showPlane(m_selectedPlane);
			}
		}
	}

	/// <summary>
	/// Counts fixed steps since didPopUp reset it.
	/// </summary>
	int fixedFrameCount = 0;

	public override void safeFixedUpdate ()
	{
		fixedFrameCount ++;
	}
}
