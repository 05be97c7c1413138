using UnityEngine;

/// <summary>
/// In-app purchases over Unibill: starts the biller, answers whether an item is owned, and turns
/// the biller's answers into the flags that the store screen polls and clears.
/// </summary>
public class PurchaseManager
{
    public static bool unlocked_everything = false;

    public static bool _billerInitialised = false;
    public static bool _billerNoError = false;
    public static bool _purchase_pending_flag = false;
    public static bool _purchase_complete_flag = false;
    public static bool _purchase_failed_flag = false;
    public static bool _restoringTransactions = false;

    static bool listening = false;

    static void listen()
    {
        if (listening)
            return;
        listening = true;
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
    }

    public static void doAutoStart()
    {
        listen();
        if (!_billerInitialised)
            Unibiller.Initialise();
    }

    static void onBillerReady(bool inNoError)
    {
        _billerInitialised = true;
        _billerNoError = inNoError;
        unlocked_everything = CheckPurchase(Landenex_Purchase.flyplane_unlock_all_vehicles);
    }

    public static bool CheckPurchase(string inId)
    {
        bool owned = Unibiller.GetPurchaseCount(inId) > 0;
        if (owned && inId == Landenex_Purchase.flyplane_unlock_all_vehicles)
            unlocked_everything = true;
        return owned;
    }

    public static void InitiatePurchase(string inId)
    {
        listen();
        _purchase_pending_flag = true;
        _purchase_complete_flag = false;
        _purchase_failed_flag = false;
        Unibiller.initiatePurchase(inId);
    }

    static void onPurchaseFailed(PurchasableItem inItem)
    {
        _purchase_failed_flag = true;
    }

    public static void restoreTransactions()
    {
        listen();
        _restoringTransactions = true;
        _purchase_pending_flag = true;
        _purchase_failed_flag = false;
        Unibiller.restoreTransactions();
    }

    static void onTransactionsRestored(bool inSuccess)
    {
        if (inSuccess && CheckPurchase(Landenex_Purchase.flyplane_unlock_all_vehicles))
            _purchase_complete_flag = true;
        else
            _purchase_failed_flag = true;
    }

    /// <summary>
    /// Gives up on whatever the store is doing; the screen shows its list again.
    /// </summary>
    public static void attemptCancel()
    {
        _purchase_pending_flag = false;
        _purchase_failed_flag = false;
        _purchase_complete_flag = false;
        _restoringTransactions = false;
    }

    /// <summary>
    /// Drops the connection and starts the biller again, so the store's next visit finds it ready.
    /// </summary>
    public static void resetConnection()
    {
        attemptCancel();
        _billerInitialised = false;
        _billerNoError = false;
        listen();
        Unibiller.Initialise();
    }
}
