/*
 * Holds one upgrade's shop state and shows it on a label. setAvailable records the flags and
 * renames the GameObject to encode them. It then writes a coloured price, a grey lock notice or a
 * fixed bought string. A click sends the configured function name upward with this button as the
 * argument.
 */
using UnityEngine;

public class LandenexUpgradeButton : LandenexButton {

	public bool isAvailable;
	public bool isAffordable;
	public bool isBought;
	
	public int hike;
	public int price;
	
	public int upgradeIndex;
	
	public LandenexSubText myText;
	
	string defaultValue = "defaultValue";
	
	public override void Start () {
		base.Start();
		findMyText();
	}
	
	void findMyText()
	{
	}
	
	public void overrideFuntions(string newFunction, int newIndex)
	{
		functionString = newFunction;
		upgradeIndex = newIndex;
	}
	
	public override void performClick ()
	{
		SendMessageUpwards(functionString,this);
	}
	
	public void setAvailable(bool inAvailable, bool inAffordable, bool inBought, int inHike, int inPrice)
	{
		isAvailable = inAvailable;
		isAffordable = inAffordable;
		isBought = inBought;
		hike = inHike;
		price = inPrice;
		
		
		findMyText();
		
		// Without a label, neither the name nor the text is changed.
		if (myText == null)
		{
			Debug.Log ("Skipping hidden button "+this.name);
			return;
		}
		
		
		if (inAvailable)
		{
			// The name ends up as, for example, "available_affordable_unbought".
			this.name = "available";
		}
		else
		{
			this.name = "unavailable";
		}
		
		if (inAffordable)
		{
			this.name += "_affordable";
		}
		else
		{
			this.name += "_unaffordable";
		}
		
		if (inBought)
		{
			this.name += "_bought";
		}
		else
		{
			this.name += "_unbought";
		}
		
		string price_string = string.Empty;
		
		
		if (isBought)
		{
			myText.text = defaultValue;
			return;
		}
			
			// Available items show the price in green when affordable and red otherwise.
			if (isAvailable)
			{
				if (isAffordable)
				{
					price_string += TT.blue("$") + TT.green(TT.formatLargeCurrency(price));
				}
				else
				{
					price_string += TT.blue("$") + TT.red(TT.formatLargeCurrency(price));				
				}
			}
			else
			{
				price_string += TT.grey("Locked");				
			}
		
		myText.text = price_string;
		
	}
	
}
