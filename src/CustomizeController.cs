/*
 * Runs the customization screen for the player's active animal. Activate builds the colour and
 * attachment buttons, subscribes to button and ad events, and sets a flag that Update turns into a
 * highlight on a later frame. Tapping a colour or an attachment only previews it and records it in
 * m_selectedColor or m_selectedAttachment. The Choose button commits the preview: colours go
 * through a rewarded ad, or are granted directly when no ad is ready, and owned attachments are
 * applied at once. Unowned attachments go through BuyButtonClicked, an affordability check, a
 * confirmation popup and PurchaseConfirmed; every commit saves the player and returns to the main
 * menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BellaTro;

public class CustomizeController : MainMenuBaseController 
{
	#region Public variables.

	/// <summary>
	/// The color option button prefab.
	/// </summary>
	public ColorOptionButton m_colorOptionButtonPrefab;
	
	/// <summary>
	/// The attachment button prefab.
	/// </summary>
	public AttachmentButton m_attachmentButtonPrefab;

	/// <summary>
	/// The view.
	/// </summary>
	public CustomizeView m_view;
	#endregion

	#region Private variables.

	/// <summary>
	/// The Animal we are currently looking at.
	/// </summary>
	private Animal m_animal;

	/// <summary>
	/// Attachments available for purchase
	/// </summary>
	private IList<GlobalSettingsData.Attachment> m_availableAttachments;

	/// <summary>
	/// Attachment we want to buy.
	/// </summary>
	private Attachment m_attachmentToBuy;

	/// <summary>
	/// Attachment (or original skin) which we want to change to but we don`t bought yet.
	/// </summary>
	private Attachment m_attachmentToChange;

	/// <summary>
	/// The name of the attachment that we are displaying right now.
	/// </summary>
	private string m_displayAttachment;

	/// <summary>
	/// The highlight now.
	/// </summary>
	private bool m_highlightNow;

	/// <summary>
	/// The selected color, -1 if no color selected..
	/// </summary>
	private int m_selectedColor;

	/// <summary>
	/// The selected attachment.
	/// </summary>
	private string m_selectedAttachment;

	#endregion

	#region MonoBehavior functions.

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Activate only sets this flag, so the highlight runs once on a later frame and is then
		// cleared, leaving later frames with nothing to do.
		if (m_highlightNow == true) 
		{
			// Under "v1" the saved colour's texture is reapplied and its colour button is
			// highlighted; for any other attachment, the button is looked up by the attachment's
			// name.
			if (m_animal.ActiveAttachment.AttachmentName == "v1") 
			{
				m_view.SetAnimalTextureOption(m_animal.ColorOption.ColorOptionIndex, m_animal.AnimalType);
				m_view.HighlightButton(m_view.GetButton(m_animal.ColorOption.ColorOptionIndex));
			}
			else 
			{
				m_view.HighlightButton(m_view.GetButton(m_animal.ActiveAttachment.AttachmentName));
			}
			
			m_highlightNow = false;
		}
	}
	#endregion
	
	public override void Activate()
	{
		RegisterDefaultBackButtonBehaviour();
		
		MainMenuMetaController.HideNotificators();
		
		m_view.gameObject.SetActive(true);
		
		// Hide these buttons by default, which would be shown if necessary.
		m_view.DisableBuyButton();
		
		m_view.m_buyForCashButton.Clicked += this.HandleBuyForCashClicked;
		m_view.m_buyForDiamondsButton.Clicked += this.HandleBuyForDiamondsClicked;
		m_view.m_chooseButton.Clicked += this.HandleChooseClicked;
		
		// Clearing these means the buy and Choose buttons do nothing until something is picked
		// during this visit.
		m_animal = Player.Instance.ActiveAnimal;
		m_attachmentToBuy = null;
		m_selectedColor = -1;
		m_selectedAttachment = string.Empty;
		
		// The preview starts at the saved attachment; ChangeColor and ChangeAttachmentUtil move it
		// as the player taps buttons.
		m_displayAttachment = m_animal.ActiveAttachment.AttachmentName;
		
		m_view.UpdateAnimal(m_animal.AnimalType, m_displayAttachment);

		// Colour textures are applied only while "v1" is shown, in line with ChangeColor forcing
		// "v1" before it sets a texture.
		if(m_displayAttachment == "v1") {
			m_view.SetAnimalTextureOption(m_animal.ColorOption.ColorOptionIndex, m_animal.AnimalType);
		}

		// DisplayAttachments fills m_availableAttachments, and ChangeOrBuyAttachment later needs
		// that list to tell purchasable attachments from unknown ones.
		DisplayAttachments();
		UpdateColorOptions();
		SetupGrid();
		
		if (m_animal.ActiveAttachment.AttachmentName != "v1") 
		{
			m_view.DisplayAttachmentStats(m_animal.ActiveAttachment.AttachmentName, m_animal.AnimalType);
		}
		else 
		{
			m_view.DisplayColorInfo();
		}
		
		// Highlight active attachment.
		m_highlightNow = true;

		// The ad service raises this event for ads started anywhere, so HandleAdWatched filters by
		// invoker.
		RewardedAdsService.Instance.AdWatched += HandleAdWatched;

		if (Player.Instance.ActiveAnimal != null) {
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.EnterCustomize(Player.Instance.ActiveAnimal.AnimalType));
		}
	}
	
	public override void Deactivate()
	{
		UnregisterBackButtonBehaviour();

		// Destroying the built buttons and the animal view lets the next Activate rebuild them
		// from the current save.
		m_view.DestroyOptions();
		m_view.DestroyAnimalView();
		m_view.gameObject.SetActive(false);
		
		m_view.m_buyForCashButton.Clicked -= this.HandleBuyForCashClicked;
		m_view.m_buyForDiamondsButton.Clicked -= this.HandleBuyForDiamondsClicked;
		m_view.m_chooseButton.Clicked -= this.HandleChooseClicked;

		RewardedAdsService.Instance.AdWatched -= HandleAdWatched;
	}	
	
	private void HandleAdWatched(RewardedAdsService.AdPlayedParameters args)
	{
		HandleAdWatched(args, true);
	}

	private void HandleAdWatched(RewardedAdsService.AdPlayedParameters args, bool WasREALLYWatched = true)
	{
		// ShowAd is called with this gameObject, so events from ads other objects started end
		// here.
		if (args.invoker != gameObject) 
		{
			return;	
		}
		
		Debug.Log("Ad finished");
		
		if (args.isFullyWatched) 
		{
			// This holds the colour index just chosen, read before it is reset, and is the value
			// passed to ChangedSkin.
			int oldSkin = m_selectedColor;
			// A colour commit always switches the active attachment to "v1", because colour
			// options apply only under it.
			m_animal.ActiveAttachment  = m_animal.GetAttachmentByName("v1");
			m_animal.ColorOption.ColorOptionIndex = m_selectedColor;
			// Resetting to -1 keeps a second Choose tap from starting another ad for the same
			// colour.
			m_selectedColor = -1;
			
			Player.Instance.Save();
			RequestMainMenuStateChange(MainMenuState.MainMenu);

			Debug.Log("Ad played successfully, changing color to " + m_animal.ColorOption.ColorOptionIndex.ToString());

			if (Player.Instance.ActiveAnimal != null) {
				AnalyticsProvider.TrackEvent(new AnalyticsEvent.ChangedSkin(Player.Instance.ActiveAnimal.AnimalType, oldSkin));
			}

			// This is false only on the free path in HandleChooseClicked, so the RewardedAd event
			// counts real ads only.
			if (WasREALLYWatched) {
				AnalyticsProvider.TrackEvent(new AnalyticsEvent.RewardedAd("skin"));
			}
		}
	}
	
	private void HandleChooseClicked(object sender)
	{
		// The two branches are independent; ChangeColor empties m_selectedAttachment and
		// ChangeAttachmentUtil sets m_selectedColor to -1, so a tap normally commits just one kind
		// of choice.
		if (m_selectedColor != -1) 
		{
			if(RewardedAdsService.Instance.IsAdReady())
			{
				RewardedAdsService.Instance.ShowAd(gameObject);
			} 
			else
			{
				// No ad, but player still gets his color
				Debug.Log("Ad unavaliable, giving color change for free");
				// Builds fully watched parameters with this gameObject as invoker, so the invoker
				// check passes and the colour is granted as if an ad had been shown.
				HandleAdWatched(new RewardedAdsService.AdPlayedParameters(true, gameObject), false);
			}
		}
		
		if (m_selectedAttachment != string.Empty) 
		{
			if (m_animal != null && !string.IsNullOrEmpty(m_selectedAttachment)) {
				AnalyticsProvider.TrackEvent(new AttachmentSelected(m_animal.AnimalType, m_selectedAttachment));
			}

			m_animal.ActiveAttachment = m_animal.GetAttachmentByName(m_selectedAttachment);
			// Choosing an attachment also resets the colour to index 0.
			m_animal.ColorOption.ColorOptionIndex = 0;
			m_selectedAttachment = string.Empty;
			
			Player.Instance.Save();
			RequestMainMenuStateChange(MainMenuState.MainMenu);
		}
	}
	
	private void HandleBuyForDiamondsClicked(object sender)
	{
		// Diamonds are the hard currency; cash is the soft currency, matching the branches in
		// AbleToPay and PurchaseConfirmed.
		BuyButtonClicked(false);
	}
	
	private void HandleBuyForCashClicked(object sender)
	{
		BuyButtonClicked(true);
	}
	
	/// <summary>
	/// Changes the or buy attachment (depending on was it already bought).
	/// </summary>
	/// <param name="selectedAttachmentName">Selected attachment name.</param>
	private void ChangeOrBuyAttachment(string selectedAttachmentName)
	{
		// Three outcomes: an owned attachment is previewed with Choose shown; a catalogue
		// attachment not yet owned is previewed, its price shown, it is stored in
		// m_attachmentToBuy, and Choose is hidden so it can only be bought; any other name only
		// logs a warning.
		Attachment selectedAttachment = new Attachment(m_animal.AnimalType, selectedAttachmentName);
			
		// Do nothing on this attachment button click.
		if (m_displayAttachment == selectedAttachmentName)
		{
			return;
		}
		
		// If already bought - change.
		if (GlobalSettings.Instance.IsAttachmentInList(selectedAttachmentName, m_animal.AvailableAttachments)) 
		{
			m_view.DisableBuyButton();
			
			ChangeAttachmentUtil(selectedAttachment);
			m_view.m_chooseButton.gameObject.SetActive(true);
		}
		// If not bought, but available - buy.
		else if (GlobalSettings.Instance.IsAttachmentInList(selectedAttachmentName, m_availableAttachments)) 
		{
			m_view.DisplayAttachmentPrice(selectedAttachment.AttachmentName, m_animal.AnimalType);
			
			m_attachmentToBuy = selectedAttachment;
			
			ChangeAttachmentUtil(selectedAttachment);
			m_view.m_chooseButton.gameObject.SetActive(false);
		} 
		else 
		{
			Debug.LogWarning("Attachment " + selectedAttachmentName + " not available for animal " + m_animal.AnimalType);
		}
	}
	
	/// <summary>
	/// Changes the attachment to selected one.
	/// </summary>
	/// <param name="selectedAttachment">Selected attachment.</param>
	private void ChangeAttachmentUtil(Attachment selectedAttachment) 
	{
		// Recording the name and setting colour to -1 makes Choose take the attachment branch
		// only.
		m_selectedAttachment = selectedAttachment.AttachmentName;
		m_selectedColor = -1;
		m_displayAttachment = selectedAttachment.AttachmentName;
		
		m_view.DisplayAttachmentStats(selectedAttachment.AttachmentName, m_animal.AnimalType);
		
		m_view.UpdateAnimal(m_animal.AnimalType, m_displayAttachment);
	}
	
	private bool AbleToPay(bool buyForCash)
	{
		// Without a pending purchase there is nothing to price, so paying is refused.
		if (m_attachmentToBuy == null)
		{
			return false;
		}
		
		GlobalSettingsData.Attachment attachmentData = GlobalSettings.Instance.GetAttachmentByName(m_attachmentToBuy.AttachmentName, m_animal.AnimalType);
		
		if (buyForCash)
		{
			// The comparison is inclusive, so an exact balance is enough: SoftPrice 500 with Money
			// 500 returns true.
			if (attachmentData.SoftPrice <= Player.Instance.Money)
			{
				return true;
			}
		}
		else
		{
			if (attachmentData.DiamondPrice <= Player.Instance.Diamonds)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void AttachmentButtonClicked(object sender)
	{
		// The click comes from the ButtonBehavior on the button object; the AttachmentButton on
		// the same object supplies the attachment name through Type.
		AttachmentButton clickedButton = ((ButtonBehavior)sender).gameObject.GetComponent<AttachmentButton>();
		
		ChangeOrBuyAttachment(clickedButton.Type);
		m_view.HighlightButton(clickedButton);
	}
	
	private void ColorOptionsButtonClicked(object sender)
	{
		ColorOptionButton clickedButton = ((ButtonBehavior)sender).gameObject.GetComponent<ColorOptionButton>();
		
		ChangeColor(clickedButton.ColorOptionIndex);
		m_view.HighlightButton(clickedButton);
		m_view.DisplayColorInfo();
		// A colour preview never needs the buy buttons; Choose is shown because colours are
		// granted through the ad flow.
		m_view.m_buyButtons.gameObject.SetActive(false);
		m_view.m_chooseButton.gameObject.SetActive(true);

		if (clickedButton != null && m_animal != null)
		{
			AnalyticsProvider.TrackEvent(new PeekedColorOption(m_animal.AnimalType, clickedButton.ColorOptionIndex));
		}
	}
	
	private void ChangeColor(int colorIndex)
	{
		// When an attachment is being previewed, the preview first returns to "v1" and the buy
		// button is disabled, since colour textures only apply there.
		if (m_displayAttachment != "v1")
		{
			m_displayAttachment = "v1";
			m_view.DisableBuyButton();
			m_view.UpdateAnimal(m_animal.AnimalType, m_displayAttachment);
			m_view.DisplayAttachmentStats("v1", m_animal.AnimalType);
		}
			
		m_selectedColor = colorIndex;
		// An empty name keeps Choose from also committing an attachment.
		m_selectedAttachment = string.Empty;
		m_view.SetAnimalTextureOption(colorIndex, m_animal.AnimalType);
	}
	
	/// <summary>
	/// Purchase confirmed.
	/// </summary>
	/// <param name="boughtForCash">If set to <c>true</c> bought for cash.</param>
	private void PurchaseConfirmed(bool boughtForCash)
	{
		var attachmentData = GlobalSettings.Instance.GetAttachmentByName(m_attachmentToBuy.AttachmentName, m_animal.AnimalType);

		// Only a diamond purchase with a DiamondPrice other than -1 charges diamonds; every other
		// case, including a diamond purchase priced -1, charges SoftPrice from Money.
		if (!boughtForCash && attachmentData.DiamondPrice != -1) 
		{
			ResourceEventsManager.NotifyResourceEvent(
				new AnalyticsEvent.ShoppingSink(attachmentData.DiamondPrice, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "attachment")
			);

			Player.Instance.Diamonds -= attachmentData.DiamondPrice;
		} else {
			ResourceEventsManager.NotifyResourceEvent(
				new AnalyticsEvent.ShoppingSink(attachmentData.SoftPrice, AnalyticsEvent.ResourceEvent.SOFT_CURRENCY, "attachment")
			);

			Player.Instance.Money -= attachmentData.SoftPrice;
		}

		Player.Instance.RefreshMoneyView();

		if (m_animal != null && m_attachmentToBuy != null) {
			AnalyticsProvider.TrackEvent(new AttachmentSelected(m_animal.AnimalType, m_attachmentToBuy.AttachmentName));
		}

		Attachment newAttachment = new Attachment(m_animal.AnimalType, m_attachmentToBuy.AttachmentName);
		// Adding to the owned list makes later ChangeOrBuyAttachment calls treat this attachment
		// as owned instead of offering it for sale.
		m_animal.AvailableAttachments.Add(newAttachment);
		m_animal.ActiveAttachment = newAttachment;

		m_attachmentToBuy = null;
		m_view.DisableBuyButton();
		Player.Instance.Save();
		AudioManager.Sounds.AnimalBought.Play();
		
		RequestMainMenuStateChange(MainMenuState.MainMenu);
	}
	
	/// <summary>
	/// Returns silently unless an unowned attachment is pending; otherwise it opens either the
	/// confirmation or the not-enough-currency popup, naming the currency by the first string
	/// stored under its key.
	/// </summary>
	public void BuyButtonClicked(bool boughtForCash) 
	{
		if (m_attachmentToBuy == null) 
		{
			return;
		}
		
		if (AbleToPay(boughtForCash))
		{
			ConfirmPurchase(boughtForCash);
		}
		else 
		{
			if (boughtForCash)
			{
				NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-soft"][0], boughtForCash);
			}
			else
			{
				NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-hard"][0], boughtForCash);
			}
		}
	}
	
	private void ConfirmPurchase(bool boughtForCash)
	{
		// Money is only deducted if the player confirms; declining leaves m_attachmentToBuy set,
		// so the buy buttons still work.
		YesNoPopup popup = m_view.ShowConfirmPurchasePupup(m_attachmentToBuy.AttachmentName, m_animal.AnimalType, boughtForCash);
		
		// The delegate keeps boughtForCash, so confirming charges the same currency the player
		// tapped.
		popup.Confirmed += delegate(object sender)
		{
			PurchaseConfirmed(boughtForCash);
		};
	}
	
	private void NotEnoughCash(string type, bool boughtForCash)
	{
		if (m_attachmentToBuy != null) {
			var price = GlobalSettings.Instance.GetAttachmentByName(m_attachmentToBuy.AttachmentName, m_animal.AnimalType);
			// Records the currency, the price in it and the player's current balance of it.
			AnalyticsProvider.TrackEvent(new NotEnoughResources(boughtForCash ? CurrencyType.Soft : CurrencyType.Hard, boughtForCash ? price.SoftPrice : price.DiamondPrice, boughtForCash ? Player.Instance.Money : Player.Instance.Diamonds));
		}

		YesNoPopup popup = m_view.ShowNotEnoughCashPopup(type);
		
		// Confirming the popup sends the player to the shop.
		popup.Confirmed += delegate(object sender)
		{
			StoreViewHelper.GoToCashShop();
		};
	}
	
	/// <summary>
	/// Setups the grid.
	/// </summary>
	private void SetupGrid()
	{
		// Each cell is a fifth of the screen width in integer pixels, halved on retina: a 1080
		// pixel wide screen gives 216, or 108 on retina.
		m_view.m_attachmentsGrid.cellWidth = Screen.width / 5;
		
		if (UIScaleController.isRetina)
		{
			m_view.m_attachmentsGrid.cellWidth /= 2;
		}

		m_view.RepositionGrid();
	}
	
	/// <summary>
	/// Updates the color options.
	/// </summary>
	private void UpdateColorOptions()
	{
		// i advances only when a button is made, so after a missing texture each later option
		// retries the same path: with textures for 0 and 2 but not 1, only button 0 is created.
		int i = 0;
		
		// Get global animal.
		GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(m_animal.AnimalType);
		
		if (animal == null)
		{
			Debug.LogError("No such animal in GLobalSettings");
			return;
		}
		
		// Loop through "Texture Options" list in global settings.
		foreach (GlobalSettingsData.ColorOption option in animal.ColorOptions)
		{
			// Load from "Resources" texture file path specified in global settings.
			string texturePath = animal.Type + i;
			
			UnityEngine.Object texture = Resources.Load("AnimalTextures/" + texturePath);
			
			if (texture == null) {
				continue;
			}
			
			// The texture is loaded only to check that it exists and is unloaded at once.
			Resources.UnloadAsset(texture);
			
			ColorOptionButton newBtn = (ColorOptionButton) GameObject.Instantiate(m_colorOptionButtonPrefab);
			
			ButtonBehavior behavior = newBtn.gameObject.GetComponent<ButtonBehavior>();
			behavior.Clicked += this.ColorOptionsButtonClicked;
			
			m_view.UpdateColorOption(newBtn, i++, option);
		}
	}
	
	/// <summary>
	/// Displays the attachments.
	/// </summary>
	private void DisplayAttachments()
	{
		// Get global animal.
		GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(m_animal.AnimalType);
		
		if (animal == null)
		{
			Debug.LogError("No such animal in GLobalSettings");
			return;
		}

		// The stored list keeps "v1" even though it gets no button, and ChangeOrBuyAttachment uses
		// this list for purchasable attachments.
		m_availableAttachments = GlobalSettings.Instance.GetAttachmentsByAnimal(m_animal.AnimalType);

		// Loop through "Attachments" in "Attachments" global settings list.
		foreach (GlobalSettingsData.Attachment attachment in m_availableAttachments)
		{
			if (attachment.Name == "v1")
			{
				continue;	
			}
			
			AttachmentButton newButton = (AttachmentButton) GameObject.Instantiate(m_attachmentButtonPrefab);
			
			ButtonBehavior behavior = newButton.gameObject.GetComponent<ButtonBehavior>();
			behavior.Clicked += this.AttachmentButtonClicked;
						
			m_view.DisplayAttachment(newButton, attachment, m_animal.AnimalType);		
		}
	}

	/******************

	Unity events

	******************/
	private void OnDestroy() {
		// Releases the back button registration and the ad handler if the object is destroyed
		// while the screen is still active.
		this.UnregisterBackButtonBehaviour();
		if (RewardedAdsService.Instance != null) {
			RewardedAdsService.Instance.AdWatched -= HandleAdWatched;
		}
	}
}
