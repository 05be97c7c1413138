using UnityEngine;

//convenience object so all our Upgradeables (IAP) can share some common stuffs
//implicit getters save a bit of writing, and id setter is only used for static creation
public class Upgradeable
{
	/// <summary>
	/// Base for purchasable items; the unlocked state lives in subclasses through the virtual
	/// unlocked property.
	/// </summary>
	protected int _cost;
	protected int _hike; //fare hike, just added during beta
	/// <summary>
	/// Stays -1 until the constructor or setId assigns an id.
	/// </summary>
	protected int _ID = -1;
	protected string _title = "no title";
	protected string _description = "some kinda description";
			
	//param constructor
	public Upgradeable( int inID, string inTitle, int inCost, int inPriceHike, string inDescription)
	{
		_ID = inID;
		_title = inTitle;
		_cost = inCost;
		_hike = inPriceHike;
		_description = inDescription;
	}
	
	//getters (implicit)
	public int ID
	{
		get { return _ID; }
	}
	public string title
	{
		get { return _title; }
	}
	public int cost
	{
		get { return _cost; }
	}
	public int hike
	{
		get { return _hike; }
	}
	public string description
	{
		get { return _description; }
	}
	
	//setters (some explicit)
	public void setId(int inId)
	{
		_ID = inId;
	}
	public void setTitle( string inTitle )
	{
		_title = inTitle;
	}
	public void setCost( int inCost )
	{
		_cost = inCost;
	}
	public void setFareHike( int inHike )
	{
		_hike = inHike;
	}
	public void setDescription( string inDescription )
	{
		_description = inDescription;
	}
	public void setUnlocked( bool inUnlocked )
	{
		// This goes through the virtual property, so on a plain Upgradeable it only logs an error.
		unlocked = inUnlocked;
	}
	
	//returns whether the previous item is unlocked; false unless overridden
	public virtual bool isPreviousUnlocked()
	{
		return false;
	}
	
	//subclasses are expected to override this
	public virtual bool unlocked
	{
		// The base reports locked, so a subclass that doesn't override this can never show as
		// unlocked.
		get { return false; }
		set { Debug.LogError("Failed to override unlocked setter on Upgradeable " + this); }
	}
}
