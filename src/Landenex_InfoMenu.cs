/*
 * Detail panel for one shop upgrade. setButtonAndObject must be called before popUp, which fills
 * the cash, bonus, cost, description and hike labels and colours them by affordability. popUp also
 * decides whether the buy button appears. Buying unlocks the upgrade and shows a message with the
 * new per-passenger bonus; its OK returns to the shop.
 */
using UnityEngine;

public class Landenex_InfoMenu : LandenexMenu {
	
	
	public LandenexSubText txt_title_left;
	public LandenexSubText txt_title_right;
	
	public LandenexSubText txt_instruction;
	public LandenexSubText txt_object_title;
	public LandenexSubText txt_object_description;
	public LandenexSubText txt_object_cost;
	public LandenexSubText txt_object_hike;
	
	public LandenexButton btn_buy;
	public LandenexButton btn_back;
	
	public Renderer previewRenderer;
	
	LandenexUpgradeButton sourceButton;
	Upgradeable sourceUpgradeable;
	
	public override void safeUpdate ()
	{
		
	}
	
	public override void popUp ()
	{
		base.popUp ();
		
		
		// If either source is missing, the labels keep their old text and only a log line is
		// written.
		if (sourceButton != null && sourceUpgradeable != null)
		{
			previewRenderer.material = sourceButton.renderer.material;
			
			string cashString = string.Empty;
			string costString = "Cost: "+TT.blue("$");
			
			if (sourceButton.isAffordable)
			{
				cashString += TT.green(TT.price(UpgradeManager.totalCash));
				costString += TT.green(TT.price(sourceUpgradeable.cost));
			}
			else
			{
				cashString += TT.red(TT.price(UpgradeManager.totalCash));
				costString += TT.red(TT.price(sourceUpgradeable.cost));
			}
			
				
			string priceString = TT.blue(TT.price(UpgradeManager.pricePerCustomer))+" (bonus)";
			
			txt_title_right.text = priceString;
			txt_title_left.text = cashString;
			
			txt_object_cost.text = costString;
		
			// Goes through wrapText, so the description is wrapped to the label's
			// overrideWrapSize.
			txt_object_description.wrapText = "-"+sourceUpgradeable.description;
			
				string hikeString = "-Bonus "+TT.blue("$"+sourceUpgradeable.hike)+" per passenger!";
				// Airplanes add a capacity line below the bonus line.
				if (sourceUpgradeable is Airplane)
				{
					hikeString += "\n\n-Carries "+TT.blue((sourceUpgradeable as Airplane).capacity.ToString())+" passengers";
				}
			
			
			txt_object_hike.text = hikeString;
			
			txt_object_title.text = sourceUpgradeable.title;
			
			bool success = false;
			
			// Ownership is checked before availability. The buy button shows only when the item is
			// unbought, available and affordable, and it is then set to send "buy".
			if (sourceButton.isBought)
			{
				txt_instruction.text = "You already own this!";
				
				btn_buy.gameObject.SetActive(false);
			}
			else
			if (sourceButton.isAvailable)
			{
				if (sourceButton.isAffordable)
				{
					success = true;
					txt_instruction.text = "You  "+TT.green("can")+" afford this!";
				}
				else
				{
					txt_instruction.text = "You  "+TT.red("can't")+" afford this!";
				}
				
				if (success)
				{
					btn_buy.gameObject.SetActive(true);
					btn_buy.myString = "buy";
				}
				else
				{
					btn_buy.gameObject.SetActive(false);
				}
					
			}
			else
			{
				btn_buy.gameObject.SetActive(false);
				txt_instruction.text = "Purchase previous upgrades first!";
			}
			
		}
		else
		{
			Debug.Log ("Landenex_InfoMenu:: Can't set text values.  sourceButton: "+sourceButton+"   sourceUpgradeable: "+sourceUpgradeable);
		}
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if (inString == "back")
		{
			LandenexManager.self.showMenu("landenex_shop",true,string.Empty);
		}
		
		if (inString == "purchase")
		{
			LandenexManager.show("landenex_purchase");
		}
		
		if (inString == "buy")
		{
			sourceUpgradeable.setUnlocked(true);
			
			// Read after setUnlocked, so the message shows the per-customer price as
			// UpgradeManager reports it once the unlock is applied.
			int pppc = UpgradeManager.pricePerCustomer;
			
			string bonusString = "Bonus "+TT.blue("$"+pppc)+" per passenger.";
			
			if (sourceUpgradeable is Airplane)
			{
				bonusString += "\n\n You can now also carry "+TT.blue((sourceUpgradeable as Airplane).capacity.ToString())+" passengers";
			}
			
			// The shop reopens only from the OK callback, after the player closes the message.
			LandenexManager.self.messageBoxOK("New Prices!",bonusString,messageBoxComplete);
		}
	}
	
	public void messageBoxComplete()
	{
		LandenexManager.self.showMenu("landenex_shop",true,string.Empty);
	}
	
	/// <summary>
	/// Stores the pair that the next popUp reads; nothing on screen is refreshed here.
	/// </summary>
	public void setButtonAndObject(LandenexUpgradeButton inButton, Upgradeable inUpgradeable)	
	{
		sourceButton = inButton;
		sourceUpgradeable = inUpgradeable;	
	}
}
