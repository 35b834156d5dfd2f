/*
 * Keeps one persistent store manager that owns the local catalogue of in-app purchase items and
 * forwards store requests to a StoreAccess object made from a prefab in Awake. Awake fills the
 * catalogue with fixed default items, and Start then asks the store access to refresh them by id.
 * NotifyStoreItemsRefreshed syncs the catalogue with the store's items and raises StoreItemsReady.
 * Purchase tracks an analytics attempt and hands the id to the store access. The Notify methods
 * turn each purchase outcome into analytics, player currency changes where due, and one of the
 * events for the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance does not replace it.
    /// </summary>
    private static StoreManager m_instance;

    public StoreAccess m_productionStoreAccessPrefab;
    public StoreAccess m_editorStoreAccessPrefab;

    private StoreAccess m_storeAccess;

    public StoreItemsList m_storeItems = new StoreItemsList();

    public event EventHandler StoreItemsReady;
    public event EventHandler<StoreItem> ItemPurchased;
    public event EventHandler<string> PurchaseFailed;
    public event EventHandler<string> PurchaseCancelled;

    public static StoreManager Instance 
    {
        get { return m_instance; }
    }

    public IList<StoreItem> StoreItems
    {
        get { return m_storeItems; }
    }

	/// <summary>
	/// Reads the store access, so it must not be used before Awake has created it.
	/// </summary>
	public bool IsStoreItemsReady
	{
		get { return m_storeAccess.IsStoreItemsReady; }
	}

    private void Awake()
    {    
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(this);
        }

        // The defaults give the UI and GetPurchaseInfoByName prices and amounts before any refresh
        // result arrives.
        CreateDefaultStoreItems();
        // The store access object is kept across scene loads like the manager itself.
        m_storeAccess = Instantiate(m_productionStoreAccessPrefab) as StoreAccess;
        DontDestroyOnLoad(m_storeAccess);
    }

    private void Start()
    {
        RefreshStoreItems();
    }

    public void Purchase(string itemId)
    {
        Debug.Log("Purchasing item: " + itemId);

		string currency;
		float price;
		float amountGems;
		float amountGold;
		// The lookup only feeds the analytics event; amounts are truncated to int for it, and an
		// unknown id yields zeros.
		GetPurchaseInfoByName(itemId, out currency, out price, out amountGems, out amountGold);
            
		AnalyticsProvider.TrackEvent(new PurchaseAttemptEvent(itemId, (int) amountGold, (int) amountGems, Player.Instance.GetPlayerLevel()));
        m_storeAccess.Purchase(itemId);
    }

    public void RefreshStoreItems()
    {
        Debug.Log("Refreshing store items...");
        m_storeAccess.RefreshStoreItems(m_storeItems.StoreItemsIds);
    }

    public void NotifyItemPurchased(string storeItemId, PurchaseReceipt purchaseReceipt)
    {
        Debug.Log("Item Purchased: " + storeItemId);
        StoreItem storeItem = m_storeItems.FindStoreItem(storeItemId);

        // An id missing from the catalogue stops here: nothing is credited, tracked or announced.
        if (storeItem == null)
        {
            Debug.LogError(string.Format("Store item {0} wasn't found on local cache", storeItemId));
            return;
        }

		string currency;
		float amountGems;
		float amountGold;
		float price;
		GetPurchaseInfoByName(storeItemId, out currency, out price, out amountGems, out amountGold);
				
        AnalyticsProvider.TrackEvent(new PurchaseSuccessfullEvent(storeItemId, currency, price, amountGems, amountGold, purchaseReceipt));

        // Resource events are sent only for currencies the item actually grants.
        if(storeItem.CoinsCount > 0)
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.IAPSource(storeItem.CoinsCount, AnalyticsEvent.ResourceEvent.SOFT_CURRENCY));

        if(storeItem.PremiumCount > 0)
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.IAPSource(storeItem.PremiumCount, AnalyticsEvent.ResourceEvent.HARD_CURRENCY));

        // The player is credited and saved before ItemPurchased fires, so listeners already see
        // the new balances.
        Player.Instance.Money += storeItem.CoinsCount;
        Player.Instance.Diamonds += storeItem.PremiumCount;
        Player.Instance.Save();

        Player.Instance.RefreshMoneyView();
        
        if (ItemPurchased != null)
            ItemPurchased.Invoke(this, storeItem);
    }

    public void NotifyPurchasFailed(string itemId, string errorMessage)
    {
        Debug.Log("Purchase of item " + itemId + " failed. Reason: " + errorMessage);

		string currency;
		float amountGems;
		float amountGold;
		float price;
		GetPurchaseInfoByName(itemId, out currency, out price, out amountGems, out amountGold);
				
        AnalyticsProvider.TrackEvent(new PurchaseFailedEvent(itemId, errorMessage, (int) amountGems, (int) amountGold, Player.Instance.GetPlayerLevel()));

        if (PurchaseFailed != null)
            PurchaseFailed.Invoke(this, itemId);
    }

    public void NotifyPurchasCancelled(string itemId)
    {
        Debug.Log("Purchase of item " + itemId +" cancelled");

		string currency;
		float amountGems;
		float amountGold;
		float price;
		GetPurchaseInfoByName(itemId, out currency, out price, out amountGems, out amountGold);

        AnalyticsProvider.TrackEvent(new PurchaseCancelledEvent(itemId, (int) amountGems, (int) amountGold, Player.Instance.GetPlayerLevel()));

        if (PurchaseCancelled != null)
            PurchaseCancelled.Invoke(this, itemId);
    }

    public void NotifyStoreItemsRefreshed()
    {
        Debug.Log("Store items refreshed");
        // The catalogue is synced before StoreItemsReady is raised, so handlers read the updated
        // list.
        m_storeItems.Sync(m_storeAccess.StoreItems);
        if (StoreItemsReady != null)
            StoreItemsReady.Invoke(this);
    }

	public void GetPurchaseInfoByName(string itemId, out string currency, out float price, out float amountGems, out float amountGold)
	{
		StoreItem storeItem = m_storeItems.Find(t => t.ItemId == itemId);

		// A missing item still returns usable values: currency "UNKNOWN" and zero price and
		// amounts, with an error logged.
		if(storeItem == null)
		{
			Debug.LogError("No info found for purchase " + itemId);
			currency = "UNKNOWN";
			price = 0f;
			amountGems = 0f;
			amountGold = 0f;
			return;
		}
						
		currency = storeItem.Currency;
	
		string finalCurrency;
		// A symbol the converter recognises is replaced by its code; otherwise the stored text is
		// kept. Either way it is uppercased, so a kept "eur" becomes "EUR".
		if(CurrencyTools.CurrencySymbolToCode(storeItem.Currency, out finalCurrency))
			currency = finalCurrency;

		currency = currency.ToUpper();
		price = storeItem.Price;
		amountGems = storeItem.PremiumCount;
		amountGold = storeItem.CoinsCount;
	}

    private void CreateDefaultStoreItems()
    {
        // Clearing first means a repeated call rebuilds the six defaults instead of adding
        // duplicates.
        m_storeItems.Clear();

        // All defaults are priced in euros; per their titles, gold packs carry only a coin amount
        // and gem packs only a gem amount.
        string currencySymbol = GameUtils.EuroSymbol;
        // soft currency
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Soft1Id, "Get 11,000 gold coins!",       string.Empty, 2.99f,  currencySymbol, 11000,  0));
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Soft2Id, "Get 26,500 gold coins!",       string.Empty, 5.99f,  currencySymbol, 26500, 0));
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Soft3Id, "Get 150,000 gold coins!",       string.Empty, 28.99f, currencySymbol, 150000, 0));

        // hard currency
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Hard1Id, "Get 960 gems!",               string.Empty,  2.99f, currencySymbol, 0, 960));
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Hard2Id, "Get 2,200 gems!",             string.Empty,  5.99f, currencySymbol,  0, 2200));
        m_storeItems.Add(new StoreItem(false, StoreItemIds.Hard3Id, "Get 7,200 gems!",             string.Empty, 17.99f, currencySymbol,  0, 7200));
    }
}
