/*
 * Describes one store entry: its display text, price, currency and the coins or premium amount it
 * grants.
 */
using UnityEngine;

public class StoreItem
{
    public StoreItem(bool synched, string itemId, string title, string description, float price, string currency, int coinsCount, int premiumCount)
    {
        Synched = synched;
        ItemId = itemId;
        Title = title;
        Description = description;
        Price = price;
        Currency = currency;
        CoinsCount = coinsCount;
        PremiumCount = premiumCount;
    }
    
    /// <summary>
    /// SmartIapStoreAccessImpl sets this to true for items built from online data.
    /// </summary>
    public bool Synched
    {
        get;
        set;
    }
    
    public string ItemId
    {
        get;
        set;
    }
    
    public string Title
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }
    
    public float Price
    {
        get;
        set;
    }
    
    public string Currency
    {
        get;
        set;
    }
    
    public int CoinsCount
    {
        get;
        set;
    }
    
    public int PremiumCount
    {
        get;
        set;
    }

    /// <summary>
    /// Any positive premium count makes the item premium: 0 coins with 5 premium gives true, while
    /// 100 coins with 0 premium gives false.
    /// </summary>
    public bool IsPremium
    {
        get { return PremiumCount > 0; }
    }
}
