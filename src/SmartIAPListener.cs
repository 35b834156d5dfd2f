/*
 * Game glue for the SmartIAP billing plugin: made by SmartIapStoreAccessImpl, it turns the plugin's
 * callbacks (SmartIAPAgent's events) into the store's notifications: items refreshed go to the
 * store access, purchase results to StoreManager.
 */
using UnityEngine;

public class SmartIAPListener : MonoBehaviour
{
    private SmartIapStoreAccessImpl m_storeAccess;

    public void SetSmartIapStoreAccessImpl(SmartIapStoreAccessImpl storeAccess)
    {
        m_storeAccess = storeAccess;
    }

    private void Awake()
    {
        SmartIAPAgent.OnItemsRefreshed += HandleItemsRefreshed;
        SmartIAPAgent.OnPurchaseSucceeded += HandlePurchaseSucceeded;
        SmartIAPAgent.OnPurchaseFailed += HandlePurchaseFailed;
        SmartIAPAgent.OnPurchaseCancelled += HandlePurchaseCancelled;
    }

    private void OnDestroy()
    {
        SmartIAPAgent.OnItemsRefreshed -= HandleItemsRefreshed;
        SmartIAPAgent.OnPurchaseSucceeded -= HandlePurchaseSucceeded;
        SmartIAPAgent.OnPurchaseFailed -= HandlePurchaseFailed;
        SmartIAPAgent.OnPurchaseCancelled -= HandlePurchaseCancelled;
    }

    private void HandleItemsRefreshed(string[] productIds)
    {
        // The store's catalogue holds the game's own items.
        foreach (StoreItem item in StoreManager.Instance.StoreItems)
        {
            SmartIAP.Instance().SetItemInfo(new SmartIAPItem(item.ItemId, item.Title, item.Description, item.Price, item.Currency));
        }
        m_storeAccess.NotifyStoreItemsRefreshed();
    }

    private void HandlePurchaseSucceeded(string productId, string purchaseData, string signature)
    {
        PurchaseReceipt receipt = new PurchaseReceipt();
        receipt.GPPurchaseData = purchaseData;
        receipt.GPSignature = signature;
        StoreManager.Instance.NotifyItemPurchased(productId, receipt);
    }

    private void HandlePurchaseFailed(string productId, string message)
    {
        StoreManager.Instance.NotifyPurchasFailed(productId, message);
    }

    private void HandlePurchaseCancelled(string productId)
    {
        StoreManager.Instance.NotifyPurchasCancelled(productId);
    }
}
