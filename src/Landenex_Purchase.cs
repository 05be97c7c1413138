/*
 * Runs the in-app purchase screen as a set of panels driven by flags polled from PurchaseManager.
 * popUp shows the connecting panel and starts waiting. safeUpdate starts the biller, moves to the
 * available or error panel once it reports initialised, and turns pending-purchase flags into the
 * error or bought panel. Button events start or restore purchases, cancel, or leave through
 * returnToLastMenu, which picks level select or vehicle select from the static lastMenuWasLevel.
 * Several fields are static, so that state carries across showings of the menu.
 */
using UnityEngine;

public class Landenex_Purchase : LandenexMenu
{
    public const string flyplane_unlock_all_vehicles = "flyplane_unlock_all_vehicles";
    public const string flyplane_unlock_vehicle = "flyplane_unlock_vehicle_";

    public GameObject btn_unlock_all_vehicles;
    public GameObject btn_unlock_all_vehicles_disabled;
    public LandenexSubText txt_error;
    public GameObject sub_connecting;
    public GameObject sub_avail;
    public GameObject sub_buying;
    public GameObject sub_error;
    public GameObject sub_bought;
    public GameObject sub_restoring;
    public static string item_name_cache=string.Empty;
    UnityEngine.GameObject currentPanel;
    public static bool lastMenuWasLevel;
    /// <summary>
    /// Set by popUp and cleared once the biller reports initialised; a failed connection sets it
    /// again.
    /// </summary>
    private static bool _wait_for_connection = false;
    /// <summary>
    /// Starts true so the first update calls doAutoStart; a failed connection sets it again.
    /// </summary>
    static bool retryInitialise = true;
    public static void show(bool inLastMenuWasLevel, string inItemNameCache)
    {
        lastMenuWasLevel = inLastMenuWasLevel;


        item_name_cache = inItemNameCache;

        item_name_cache = string.Empty;
        LandenexManager.show("landenex_purchase");

    }


    public override void didPopUp()
    {



    }

    public override void popUp()
    {
        base.popUp();
        _wait_for_connection = true;
        this.setPanel(sub_connecting);



    }

    /// <summary>
    /// Hides every panel except the chosen one.
    /// </summary>
    public void setPanel(GameObject inObj)
    {
        sub_connecting.SetActive(false);
        sub_avail.SetActive(false);
        sub_buying.SetActive(false);
        sub_error.SetActive(false);
        sub_bought.SetActive(false);
        sub_restoring.SetActive(false);
        this.currentPanel = inObj;
        this.currentPanel.SetActive(true);

        // On the available panel, the buy button and its disabled copy are shown as opposites,
        // based on whether the all-vehicles item is already owned.
        if (this.currentPanel == sub_avail)
        {
            this.btn_unlock_all_vehicles.SetActive(!PurchaseManager.CheckPurchase(Landenex_Purchase.flyplane_unlock_all_vehicles));
            this.btn_unlock_all_vehicles_disabled.SetActive(PurchaseManager.CheckPurchase(Landenex_Purchase.flyplane_unlock_all_vehicles));
        }
    }

    public void showSuccess(string inString)
    {
        // The success text goes through setError, so it appears on the error panel.
        this.setError("Success!\n Thank you for your purchase, have fun with it!");
    }

    public void attemptPurchase(string inString)
    {
        PurchasableItem targ = null;
        // A linear search by Id; if several items match, the last one is kept.
        foreach (PurchasableItem i in Unibiller.AllPurchasableItems)
        {
            if (i.Id == inString)
            {
                targ = i;
            }
        }

        if (targ != null)
        {
            // Starts the purchase of the all-vehicles item and returns to the connecting panel
            // while the store works.
            PurchaseManager.InitiatePurchase(Landenex_Purchase.flyplane_unlock_all_vehicles);
            this.setPanel(sub_connecting);
        }
        else
        {
            UnityEngine.Debug.Log("Invalid purchase " + inString);
            this.setError("Invalid purchase!\n Are you sure you are logged in and connected to the internet?");
        }
    }

    public void setError(string inString)
    {
        UnityEngine.Debug.Log("SetError " + inString);
        this.txt_error.text = inString;
        this.setPanel(sub_error);

    }
    public void checkBought(string inString)
    {
        if (PurchaseManager.CheckPurchase(inString))
            this.showSuccess(inString);
        else
            this.attemptPurchase(inString);
    }

    public override void safeUpdate()
    {
        // Each frame the poll runs in this order: start the biller if asked, settle the connection
        // wait, then handle any pending purchase.
        if (retryInitialise == true)
        {
            retryInitialise = false;
            PurchaseManager.doAutoStart();
        }

        if (_wait_for_connection == true)
        {
            if (PurchaseManager._billerInitialised == true)
            {
                _wait_for_connection = false;
                if (PurchaseManager._billerNoError == true)
                {
                    if (Landenex_Purchase.item_name_cache != string.Empty)
                    {
                        Landenex_Purchase.item_name_cache = string.Empty;
                        this.buttonPressed(Landenex_Purchase.item_name_cache);
                    }
                    else
                        this.setPanel(sub_avail);
                }
                else
                {

                    // On a failed connection, the error panel shows while initialisation restarts
                    // on the next frame and the wait resumes. A later success with no cached item
                    // name replaces the error with the available panel.
                    retryInitialise = true;
                    PurchaseManager.resetConnection();
                    _wait_for_connection = true;
                    this.setError("Could not connect to the app store!\n Please double check that you are logged in, and that you have a stable internet connection");
                }
            }
        }

        if (PurchaseManager._purchase_pending_flag == true)
        {
            // A failure is checked before completion. Each branch clears the pending flag along
            // with its own, and the restoring flag picks which message is shown.
            if (PurchaseManager._purchase_failed_flag == true)
            {
                PurchaseManager._purchase_failed_flag = false;
                PurchaseManager._purchase_pending_flag = false;
                if (PurchaseManager._restoringTransactions == true)
                {
                    this.setError("Oh no!\n Are you sure you have a stable internet connection, are logged in and that you have bought items?");
                }
                else
                {
                    this.setError("Purchase was not completed; you have not been charged.\n Please double check that you are logged in, and that youhave a stable internet connection if you are having trouble!");
                }

                PurchaseManager._restoringTransactions = false;
            }

            if (PurchaseManager._purchase_complete_flag == true)
            {
                PurchaseManager._purchase_complete_flag = false;
                PurchaseManager._purchase_pending_flag = false;
                PurchaseManager._restoringTransactions = false;
                this.setPanel(sub_bought);
            }
        }

    }
    public override void buttonPressed(string inString)
    {
        // Any id already owned gets the already-have message. Otherwise only the all-vehicles id
        // goes on to checkBought, which rechecks ownership and then attempts the purchase.
        if (PurchaseManager.CheckPurchase(inString))
            this.setError("You already have this!");
        else
        {
            if (inString == Landenex_Purchase.flyplane_unlock_all_vehicles)
            {
                this.checkBought(inString);
            }
        }
        if (inString == "gotoMain")
        {
            this.setPanel(sub_avail);
        }

        if (inString == "back_error")
        {
            // Re-showing the menu runs popUp again, which restarts the connection wait.
            Landenex_Purchase.show(lastMenuWasLevel, item_name_cache);
        }
        if (inString == "back_loading")
        {
            PurchaseManager.resetConnection();
            returnToLastMenu();
        }

        if (inString == "back_normal")
        {
            returnToLastMenu();
        }
        if (inString == "back_purchasing_or_restoring")
        {
            PurchaseManager.attemptCancel();
            returnToLastMenu();
        }

        if (inString == "restore_purchases")
        {
            PurchaseManager.restoreTransactions();
            this.setPanel(sub_restoring);

        }

    }

    static void returnToLastMenu()
    {
        if (lastMenuWasLevel)
            Landenex_LevelSelectSimple.show();
        else
            Landenex_VSelect.show();
    }
}
