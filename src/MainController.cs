/*
 * Subscribes to the store manager's ready event before asking for a refresh, then hands the
 * resulting items to the store view.
 */
using UnityEngine;

public class MainController : MonoBehaviour
{
    public StoreViewController m_storeViewController;
    
    public MainController () 
    {
    }

    void Start()
    {
        StoreManager.Instance.StoreItemsReady += HandleStoreItemsReady;
        StoreManager.Instance.RefreshStoreItems();
    }

    void HandleStoreItemsReady (object sender)
    {
        m_storeViewController.SetStoreItems(StoreManager.Instance.StoreItems);
    }

    void Update ()
    {
    }
}
