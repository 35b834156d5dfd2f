/*
 * Drives the animal customisation screen: it fills a grid with attachment and colour-option
 * buttons, keeps one button highlighted and centred, rebuilds the previewed animal under a fixed
 * anchor, and shows prices, bonus text and purchase popups. The displayed model lives in
 * m_animalView and the highlighted button in m_currentHighlight; both are replaced or cleared as
 * the selection changes. Options are added with DisplayAttachment or UpdateColorOption, after
 * which RepositionGrid must run to lay them out. DestroyOptions should run before a grid is
 * refilled, and UpdateAnimal should run before SetAnimalTextureOption, which needs a live
 * m_animalView.
 */
using com.ootii.Messages;
using UnityEngine;

public class CustomizeView : MonoBehaviour
{
    public Transform m_animalLocation;
    public UIGrid m_attachmentsGrid;
    public UILabel m_selectedAttachment;
    public UILabel m_bonusHead;
    public UILabel m_bonusValue;
    public ButtonBehavior m_buyForCashButton;
    public ButtonBehavior m_buyForDiamondsButton;
    public ButtonBehavior m_chooseButton;
    public BuyPanel m_buyButtons;
    public GameObject m_itemOwned;
    public UISprite m_adIcon; 

    private AnimalView m_animalView;
    private BaseButton m_currentHighlight;

    public void DisableBuyButton()
    {
        m_buyButtons.gameObject.SetActive(false);
        m_itemOwned.SetActive(true);
    }

    /// <summary>
    /// Shows the buy panel with the given prices and hides the owned marker; DisableBuyButton does
    /// the reverse.
    /// </summary>
    public void EnableBuyButtons(int softPrice, int hardPrice)
    {
        m_buyButtons.gameObject.SetActive(true);
        m_buyButtons.SetPrices(softPrice, hardPrice);
        m_itemOwned.SetActive(false);
    }

    /// <summary>
    /// Centres the grid on the button on every call, but only switches highlights when the button
    /// changes. The new button is lit before the old one is cleared, so exactly one stays
    /// highlighted.
    /// </summary>
    public void HighlightButton(BaseButton button)
    {
        UICenterOnChild center = m_attachmentsGrid.GetComponent<UICenterOnChild>();
        center.CenterOn(button.transform);
            
        if (button != m_currentHighlight)
        {
            button.SetHighlight(true);
            if (m_currentHighlight != null)
            {
                m_currentHighlight.SetHighlight(false);
            }
            m_currentHighlight = button;
        }
    }

    /// <summary>
    /// Linear search over the grid's colour buttons by index; logs an error and returns null when
    /// none matches, so callers must handle null.
    /// </summary>
    public BaseButton GetButton(int colorIndex)
    {
        ColorOptionButton[] buttons = m_attachmentsGrid.GetComponentsInChildren<ColorOptionButton>();
        foreach(ColorOptionButton button in buttons)
        {
            if (button.ColorOptionIndex == colorIndex)
            {
                return button;
            }
        }
        Debug.LogError("Color button not found " + colorIndex);
        return null;
    }

    public BaseButton GetButton(string attachmentName)
    {
        // "v1" has no attachment button of its own and maps to the colour button with index 0.
        if(attachmentName == "v1")
        {
            return GetButton(0);
        }
        AttachmentButton[] buttons = m_attachmentsGrid.GetComponentsInChildren<AttachmentButton>();
        foreach (AttachmentButton button in buttons)
        {
            if (button.Type == attachmentName)
            {
                return button;
            }
        }
        Debug.LogError("Attachment button not found " + attachmentName);
        return null;
    }

    /// <summary>
    /// Spawns a fresh view for the texture name and also stores that texture's variant 0 on the
    /// player, so the choice persists beyond this screen.
    /// </summary>
    private void UpdateAnimalTexture(string textureName)
    {
        Debug.Log("Switching to " + textureName);
        m_animalView = AnimalFactory.Instance.Create(textureName);
        m_animalView.SetTexture(AnimalFactory.Instance.GetAnimalTexture(textureName, 0));

        Player.Instance.AnimalTexture = AnimalFactory.Instance.GetAnimalTexture(textureName, 0);
    }
    
    public void UpdateAnimal(string animalType, string attachmentName)
    {
        if(m_animalView != null)
        {
            // DestroyImmediate removes the old model at once, rather than at the end of the frame,
            // so it never sits beside the new view under m_animalLocation.
            DestroyImmediate(m_animalView.gameObject);
        }

        // For "v1" the texture name is the bare animal type; otherwise the attachment is appended,
        // e.g. "cat" with "hat" requests "cathat".
        if(attachmentName == "v1")
        {
            UpdateAnimalTexture(animalType);
        }
        else
        {
            UpdateAnimalTexture(animalType + attachmentName);
        }

		// Reset the local transform so the new model sits exactly on the anchor, whatever
		// transform the factory gave it.
		m_animalView.transform.parent = m_animalLocation.transform;
		m_animalView.transform.localRotation = Quaternion.identity;
		m_animalView.transform.localPosition = Vector3.zero;
		m_animalView.transform.localScale = Vector3.one;
    }

    public void DisplayAttachmentPrice(string selectedAttachmentName, string animalName)
    {
        GlobalSettingsData.Attachment attachment = GlobalSettings.Instance.GetAttachmentByName(selectedAttachmentName, animalName);
        // Clamping to the range 0 to the price itself only lifts negative prices to zero: -5
        // becomes 0, 250 stays 250.
        EnableBuyButtons(Mathf.Clamp(attachment.SoftPrice, 0, attachment.SoftPrice), Mathf.Clamp(attachment.DiamondPrice, 0, attachment.DiamondPrice));
    }

    public void DisplayColorInfo()
    {
        // Colour options show the ad icon and leave the bonus value blank; DisplayAttachmentStats
        // hides the icon and fills the bonus instead.
        m_adIcon.gameObject.SetActive(true);
        m_bonusHead.text = GlobalStrings.Instance.DictOfStrings["customize-color"][0];
        m_bonusValue.text = string.Empty;
        m_selectedAttachment.text = GlobalStrings.Instance.DictOfStrings["customize-color-header"][0];
    }

    public void DisplayAttachmentStats(string selectedAttachmentName, string animalName)
    {
        m_adIcon.gameObject.SetActive(false);
        GlobalSettingsData.Attachment attachment = GlobalSettings.Instance.GetAttachmentByName(selectedAttachmentName, animalName);
        m_bonusHead.text = GlobalStrings.Instance.DictOfStrings["customize-attachment"][0];
        m_bonusValue.text = "&soft;" + attachment.Bonus.ToString().ToUpper();
        m_selectedAttachment.text = attachment.FriendlyName.ToUpper();
    }

    public void SetAnimalTextureOption(int colorOption, string animalType)
    {
        // Builds a recoloured texture and applies it to the current view only; unlike
        // UpdateAnimalTexture, the player's stored texture is left unchanged.
        Texture2D texture = AnimalFactory.Instance.CreateAnimalTexture(animalType, new ColorOption(animalType, colorOption));
        m_animalView.SetTexture(texture);
    }

    public void DestroyOptions()
    {
        // Indexing by childCount works because Destroy is deferred to the end of the frame, so the
        // child list does not shrink during the loop.
        for (int i = 0; i < m_attachmentsGrid.transform.childCount; i++)
        {
            Destroy(m_attachmentsGrid.transform.GetChild(i).gameObject);
        }
        // Cleared so HighlightButton won't try to un-highlight a destroyed button.
        m_currentHighlight = null;
    }

    public void DestroyAnimalView()
    {
        Destroy(m_animalView.gameObject);
    }

    public void UpdateColorOption(ColorOptionButton button, int index, GlobalSettingsData.ColorOption item)
    {
        button.Initialize(index++, item.PreviewColor);
        button.gameObject.transform.parent = m_attachmentsGrid.gameObject.transform;
        button.gameObject.transform.localScale = Vector3.one;
        button.gameObject.transform.localPosition = Vector3.zero;

        // The colour swatch is drawn by a child named "Icon", which must exist on the button
        // prefab.
        UISprite icon = button.transform.FindChild("Icon").GetComponent<UISprite>();
        icon.color = item.PreviewColor;
    }

    public void RepositionGrid()
    {
        m_attachmentsGrid.Reposition();
    }

    public void DisplayAttachment(AttachmentButton button, GlobalSettingsData.Attachment item, string animalType)
    {
        // The third argument is the animal type joined with the attachment name, the same texture
        // naming UpdateAnimal uses.
        button.Initialize(item.Name, item.FriendlyName, animalType + item.Name);
        button.gameObject.transform.parent = m_attachmentsGrid.gameObject.transform;
        button.gameObject.transform.localScale = Vector3.one;
        button.gameObject.transform.localPosition = Vector3.zero;
    }

    public YesNoPopup ShowConfirmPurchasePupup(string attachmentName, string animalType, bool boughtForCash)
    {
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-confirmAttachmentPurchase-title"][0];
        GlobalSettingsData.Attachment attachment = GlobalSettings.Instance.GetAttachmentByName(attachmentName, animalType);
        // The first string is formatted with the attachment's friendly name and the price for the
        // chosen currency, tagged "&soft;" for cash or "&hard;" for diamonds. A second fixed
        // string is then appended.
        popup.descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-confirmAttachmentPurchase-text"][0], attachment.FriendlyName,
            (boughtForCash ? "&soft;" + attachment.SoftPrice.ToString() : "&hard;" + attachment.DiamondPrice.ToString()));
        popup.descriptionText += GlobalStrings.Instance.DictOfStrings["popup-confirmAttachmentPurchase-text"][1];
        return popup;
    }

    public YesNoPopup ShowNotEnoughCashPopup(string moneyType)
    {
        string softCurrencyText = GlobalStrings.Instance.DictOfStrings["currency-soft"][0];
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.titleText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-title"][0], moneyType);
        // Only an exact match with the localised soft-currency name gets the "&soft;" tag; any
        // other moneyType gets "&hard;".
        popup.descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-text"][0], 
                                              (moneyType == softCurrencyText
                                              ? "&soft;" : "&hard;"));
        popup.confirmText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-confirm"][0];

        return popup;
    }
}
