/*
 * Connects the store layer to the SmartIAP plugin for the Android store. Awake initialises the
 * plugin with every known item id. It then creates the agent and listener from the assigned
 * prefabs, links the listener back to this object and keeps both across scene loads.
 * NotifyStoreItemsRefreshed rebuilds the item list from local items matched to the plugin's online
 * data, then tells the store manager.
 */
using UnityEngine;

public class SmartIapStoreAccessImpl : StoreAccess
{
    public SmartIAPAgent m_iapAgent;

    public SmartIAPListener m_iapListener;
    
    private bool m_isStoreItemsReady;	
	
	public SmartIapStoreAccessImpl() {}

    public override bool IsStoreItemsReady
    {
        get { return m_isStoreItemsReady; }
    }

    void Awake()
    {
        SmartIAPStoreSelection store = SmartIAPStoreSelection.ANDROID;
        SmartIAP.Instance().Initialize(store, "YOUR_GOOGLE_PLAY_LICENSE_KEY", string.Empty, DebugSwitch.IsDebug, true, StoreItemIds.GetAllIds(), null, null, null, false, false, string.Empty);

        m_isStoreItemsReady = false;

        // Instantiate returns Object, hence the casts; these copies, not the assigned prefabs, are
        // the live ones.
        SmartIAPAgent agent = (SmartIAPAgent) Instantiate(m_iapAgent);
        SmartIAPListener listener = (SmartIAPListener) Instantiate(m_iapListener);
        listener.SetSmartIapStoreAccessImpl(this);
        DontDestroyOnLoad(agent);     
        DontDestroyOnLoad(listener);     
    }

    public override void Purchase(string itemId)
    {
        SmartIAP.Instance().Purchase(itemId);
    }

    public override void RefreshStoreItems(string[] storeIds)
    {
        if (m_isStoreItemsReady)
        {
            StoreManager.Instance.NotifyStoreItemsRefreshed();
            return;
        }

        // Refresh the online store items - including only our local item ids.
        SmartIAP.Instance().RefreshItems(storeIds, null, null, null);
    }

    public void NotifyStoreItemsRefreshed()
    {
        // Clearing first makes a repeated call replace the list instead of appending duplicates.
        m_storeItems.Clear();
        
        foreach (StoreItem storeItem in StoreManager.Instance.StoreItems)
        {
            SmartIAPItem smartIapItem = SmartIAP.Instance().GetItemInfo(storeItem.ItemId);
            // A local item with no online match is skipped with a warning, so the list can end up
            // shorter than the local one.
            if (smartIapItem == null)
            {
                Debug.LogWarning(string.Format("Local store item {0} wasn't found on online store", storeItem.ItemId));
                continue;
            }

            // Title, description, price and currency come from the online item, while the id and
            // the coin and premium counts stay local.
            m_storeItems.Add(new StoreItem(true, storeItem.ItemId, smartIapItem.title, smartIapItem.description, smartIapItem.price, smartIapItem.currency, storeItem.CoinsCount, storeItem.PremiumCount));

            Debug.Log ("Adding item " + storeItem.ItemId + " to store items. Currency = " + smartIapItem.currency);

        }
        
        m_isStoreItemsReady = true;
        
        StoreManager.Instance.NotifyStoreItemsRefreshed();
    }
}
