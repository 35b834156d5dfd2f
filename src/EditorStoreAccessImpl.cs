/*
 * Simulates the store in the editor without contacting any store. The first refresh copies the
 * store manager's local items as its own list. Each purchase is reported as succeeded or failed
 * according to the public m_allowPurchase flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used for testing in the Unity editor.
/// </summary>
public class EditorStoreAccessImpl : StoreAccess
{
    private bool m_isStoreItemsReady;

    public bool m_allowPurchase = true;
    
    public EditorStoreAccessImpl() {}

    public override bool IsStoreItemsReady
    {
        get { return m_isStoreItemsReady; }
    }
    
    void Awake()
    {
        m_isStoreItemsReady = false;
    }

    void Start()
    {
        RefreshStoreItems(null);
    }

    public override void Purchase(string itemId)
    {
        if (m_allowPurchase)
        {
            StoreManager.Instance.NotifyItemPurchased(itemId, null);
        }
        else
        {
            StoreManager.Instance.NotifyPurchasFailed(itemId, null);
        }
    }

    public override void RefreshStoreItems(string[] storeIds)
    {
        // Later refreshes skip the copy and only send the notification again, so the items are
        // copied just once.
        if (m_isStoreItemsReady)
        {
            StoreManager.Instance.NotifyStoreItemsRefreshed();
            return;
        }

        m_storeItems = new List<StoreItem>(StoreManager.Instance.StoreItems);
            
        m_isStoreItemsReady = true;
        StoreManager.Instance.NotifyStoreItemsRefreshed();
    }
}
