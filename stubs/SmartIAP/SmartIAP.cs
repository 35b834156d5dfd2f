// Stand-in for the SmartIAP billing plugin (no store here): a billing service that never takes payment.
// Answers come on the next frame through SmartIAPAgent's static events, which the game's SmartIAPListener
// subscribes to. The catalogue holds the item infos given to SetItemInfo (the game's listener gives it the
// game's own default items); GetItemInfo answers null for any other id.
// A purchase always ends failed; only test code may set TestPaysPurchases to make it succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum SmartIAPStoreSelection { ANDROID }

public class SmartIAPItem
{
    public string productId;
    public string title;
    public string description;
    public float price;
    public string currency;

    public SmartIAPItem(string productId, string title, string description, float price, string currency)
    {
        this.productId = productId;
        this.title = title;
        this.description = description;
        this.price = price;
        this.currency = currency;
    }
}

public class SmartIAPAgent : MonoBehaviour
{
    public static event Action<string[]> OnItemsRefreshed;                  // the product ids asked for
    public static event Action<string, string, string> OnPurchaseSucceeded; // productId, purchaseData, signature
    public static event Action<string, string> OnPurchaseFailed;            // productId, message
    public static event Action<string> OnPurchaseCancelled;                 // productId (never raised here)

    internal static void RaiseItemsRefreshed(string[] productIds)
    {
        if (OnItemsRefreshed != null) OnItemsRefreshed(productIds);
    }

    internal static void RaisePurchaseSucceeded(string productId, string purchaseData, string signature)
    {
        if (OnPurchaseSucceeded != null) OnPurchaseSucceeded(productId, purchaseData, signature);
    }

    internal static void RaisePurchaseFailed(string productId, string message)
    {
        if (OnPurchaseFailed != null) OnPurchaseFailed(productId, message);
    }
}

public class SmartIAP
{
    private static SmartIAP s_instance;
    private readonly Dictionary<string, SmartIAPItem> m_items = new Dictionary<string, SmartIAPItem>();

    // Test hook only: nothing in the game or the host sets it.
    public static bool TestPaysPurchases;

    public static SmartIAP Instance()
    {
        if (s_instance == null)
            s_instance = new SmartIAP();
        return s_instance;
    }

    public void Initialize(SmartIAPStoreSelection store, string licenseKey, string publicKey, bool debug, bool consumeItems,
        string[] productIds, string[] consumableIds, string[] nonConsumableIds, string[] subscriptionIds, bool flag1, bool flag2, string payload)
    {
        Debug.Log("[SmartIAP] Initialize " + store + ", " + (productIds != null ? productIds.Length : 0) + " products");
    }

    public void SetItemInfo(SmartIAPItem item)
    {
        m_items[item.productId] = item;
    }

    public SmartIAPItem GetItemInfo(string productId)
    {
        SmartIAPItem item;
        return productId != null && m_items.TryGetValue(productId, out item) ? item : null;
    }

    public void RefreshItems(string[] productIds, string[] consumableIds, string[] nonConsumableIds, string[] subscriptionIds)
    {
        Debug.Log("[SmartIAP] RefreshItems " + (productIds != null ? productIds.Length : 0) + " products");
        HostRuntime.Post(() => SmartIAPAgent.RaiseItemsRefreshed(productIds));
    }

    public void Purchase(string productId)
    {
        Debug.Log("[SmartIAP] Purchase " + productId);
        if (TestPaysPurchases)
            HostRuntime.Post(() => SmartIAPAgent.RaisePurchaseSucceeded(productId, "{\"productId\":\"" + productId + "\",\"purchaseState\":0}", string.Empty));
        else
            HostRuntime.Post(() => SmartIAPAgent.RaisePurchaseFailed(productId, "Billing is not available"));
    }
}
