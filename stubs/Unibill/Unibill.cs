// Stand-in for the Unibill billing plug-in and the app store behind it. It knows the game's items
// and answers unpaid: it starts without error, every purchase ends failed, a restore finds nothing,
// and nothing is owned. Only a test's own call to MarkOwnedByTest may mark an item bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
    public string Id { get; private set; }

    internal PurchasableItem(string id) { Id = id; }
}

public static class Unibiller
{
    static PurchasableItem[] items;
    static readonly HashSet<string> owned = new HashSet<string>();

    public static event Action<bool> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<bool> onTransactionsRestored;

    public static PurchasableItem[] AllPurchasableItems
    {
        get
        {
            if (items == null)
            {
                List<PurchasableItem> list = new List<PurchasableItem>();
                list.Add(new PurchasableItem("flyplane_unlock_all_vehicles"));
                for (int i = 0; i < 9; i++) list.Add(new PurchasableItem("flyplane_unlock_vehicle_" + i));
                items = list.ToArray();
            }
            return items;
        }
    }

    public static void Initialise()
    {
        Debug.Log("Unibiller: initialised");
        if (onBillerReady != null) onBillerReady(true);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        foreach (PurchasableItem i in AllPurchasableItems)
            if (i.Id == id) return i;
        return null;
    }

    public static int GetPurchaseCount(string id) { return owned.Contains(id) ? 1 : 0; }

    public static void initiatePurchase(string id)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        Debug.Log("Unibiller: purchase of " + id + " was not completed");
        if (onPurchaseFailed != null) onPurchaseFailed(item);
    }

    public static void restoreTransactions()
    {
        Debug.Log("Unibiller: no purchases to restore");
        if (onTransactionsRestored != null) onTransactionsRestored(false);
    }

    /// <summary>For tests only: the store says this item was bought.</summary>
    public static void MarkOwnedByTest(string id)
    {
        owned.Add(id);
    }
}
