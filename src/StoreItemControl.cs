/*
 * Shows one store item in the UI. SetStoreItem keeps the item, fills the price and product labels,
 * and picks an icon sprite from the item id. Awake stores this control as the buy button's user
 * data.
 */
using UnityEngine;

public class StoreItemControl : MonoBehaviour 
{
    public UILabel m_priceLabel;

    public UILabel m_productLabel;

    public UISprite m_itemIcon;

    public ButtonBehavior m_buyButton;
    
    private StoreItem m_storeItem;
	
	public StoreItemControl () {}

    #region Public members
    public StoreItem StoreItem
    {
        get { return m_storeItem; }
    }
    #endregion

    #region Unity methods
    void Awake()
    {
        m_buyButton.UserData = this;
    }

    void Start()
    {
    }
    #endregion

    #region Public methods
    public void SetStoreItem(StoreItem storeItem)
    {
        m_storeItem = storeItem;
        
        m_priceLabel.text = GameUtils.FormatCurrency(storeItem.Price, storeItem.Currency);

        // Premium items show the premium count after the &hard; tag and others show the coin count
        // after &soft;. For example, PremiumCount 5 gives "&hard;5", and CoinsCount 200 with no
        // premium gives "&soft;200".
        m_productLabel.text = storeItem.IsPremium ? "&hard;" + m_storeItem.PremiumCount.ToString() : "&soft;" + m_storeItem.CoinsCount.ToString();

        m_itemIcon.spriteName = GetIconSpriteName(storeItem.ItemId);

        // Resizes the widget to the new sprite's native pixel size after the sprite name changes.
        m_itemIcon.MakePixelPerfect();
    }
    #endregion
    
    #region Public static methods
    public static string GetIconSpriteName(string itemId)
    {
        if (itemId == StoreItemIds.Soft1Id)
        {
            return "guiShopCoins1";
        }
        else if (itemId == StoreItemIds.Soft2Id)
        {
            return "guiShopCoins2";   
        }
        else if (itemId == StoreItemIds.Soft3Id)
        {
            return "guiShopCoins3";   
        }
        else if (itemId == StoreItemIds.Hard1Id)
        {
            return "guiShopPremium1";   
        }
        else if (itemId == StoreItemIds.Hard2Id)
        {
            return "guiShopPremium2";   
        }
        else if (itemId == StoreItemIds.Hard3Id)
        {
            return "guiShopPremium3";   
        }

        // An unknown id logs an error and returns an empty sprite name instead of throwing.
        Debug.LogError("No icon found for store item " + itemId);
        return string.Empty;
    }
    #endregion
}
