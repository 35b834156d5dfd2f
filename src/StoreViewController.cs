/*
 * Runs the cash shop screen: it fills a grid with one control per store item, starts purchases
 * from their buy buttons, and shows popups for the outcome. Start subscribes to the StoreManager
 * events and the internet checker, draws the grid from the current catalogue, asks for a store
 * refresh and checks connectivity behind a waiting popup. A failed or cancelled purchase switches
 * to AfterPurchaseInternetCheck and checks connectivity again, so the next check result offers a
 * retry instead of only closing the waiting popup. Leaving the shop, by the back button or a
 * popup, fades out and loads the scene recorded in CashShopInputData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreViewController : MonoBehaviour
{
    public StoreItemControl m_storeItemControlPrefab = null;
	public UIGrid m_storeItemsGrid = null;
    public UIRoot m_UIRoot = null;

	public ButtonBehavior m_backButton = null;
    public GameObject m_goToShopButton = null;

    /// <summary>
    /// Normal covers the check made on entry; AfterPurchaseInternetCheck marks that the next
    /// connectivity result follows a failed or cancelled purchase.
    /// </summary>
    private enum State
    {
        Normal,
        AfterPurchaseInternetCheck,
    }

	private WaitingPopup m_waitingPopup;

    private State m_state = State.Normal;

    private bool IsWaitingPopupOnScreen
    {
        get { return m_waitingPopup != null; }
    }
    
    /// <summary>
    /// Id of the last failed or cancelled purchase, kept for the retry popup and cleared once that
    /// popup is shown.
    /// </summary>
    private string m_lastItemID = string.Empty;

	private void Awake()
	{
		// Entering the shop before initialisation sends the player to the Initialization scene
		// instead.
		if (!InitializationController.IsInitializationDone)
			Application.LoadLevel("Initialization");
	}

    private void Start()
    {
	    m_backButton.Clicked += HandleBackClicked;
	    StoreManager.Instance.StoreItemsReady += HandleStoreItemsReady;
	    StoreManager.Instance.ItemPurchased += HandleItemPurchased;
	    StoreManager.Instance.PurchaseCancelled += HandleItemCancelledFailed;
		StoreManager.Instance.PurchaseFailed += HandleItemCancelledFailed;
		InternetChecker.GetInstance().InternetAvailabilityChecked += HandleInternetAvailabilityChecked;

		// The grid is drawn at once from the catalogue already held, usually the defaults, and
		// redrawn when StoreItemsReady arrives.
		RefreshStoreItems();

        m_goToShopButton.SetActive(false);

	    BackButtonHandler.Instance.OnBackPressed(HandleBackClicked);

		StoreManager.Instance.RefreshStoreItems();

		CheckInternet();
	}

    private void CheckInternet()
    {
        string title = GlobalStrings.Instance.DictOfStrings["popup-checkingInternet-title"][0];
        string text = GlobalStrings.Instance.DictOfStrings["popup-checkingInternet-text"][0];

        // After a purchase no waiting popup is opened; on entry one covers the screen until the
        // check result closes it.
        if (m_state != State.AfterPurchaseInternetCheck)
            ShowWaitingPopup(title, text);

        InternetChecker.GetInstance().CheckInternetAvailability();
    }

    private void HandleInternetAvailabilityChecked(bool available)
    {
        CloseWaitingPopup();

        // Without a connection the player is only offered a way out of the shop, whatever the
        // state.
        if (!available)
        {
            ShowNoInternetPopup();
        }
        else
        {
            if (available && m_state == State.AfterPurchaseInternetCheck)
            {
                // An empty id is only logged; the retry popup is still shown with it.
                if (string.IsNullOrEmpty(m_lastItemID))
                    Debug.Log("m_lastItemID is broken in StorViewController");

                ShowItemCancelledFailedPopup(m_lastItemID);
                m_lastItemID = string.Empty;
            }
        }

        // The state goes back to Normal after any result, so only one check follows each failed or
        // cancelled purchase.
        if (m_state == State.AfterPurchaseInternetCheck)
            m_state = State.Normal;
    }

    private void ShowNoInternetPopup()
    {
        CloseWaitingPopup();
        string noInternetTitle = GlobalStrings.Instance.DictOfStrings["popup-noInternet-title"][0];
        string noInternetText = GlobalStrings.Instance.DictOfStrings["popup-noInternet-text"][0];

        // The popup's single button leaves the shop rather than just closing the popup.
        SingleOptionPopup singleOption = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, m_UIRoot.transform);

        singleOption.ButtonClicked += (sender) =>
            {
				ReturnFromShop();
            };

        singleOption.titleText = noInternetTitle;
        singleOption.descriptionText = noInternetText;
    }

    private void OnDisable()
    {
        m_backButton.Clicked -= HandleBackClicked;

        // This pairs with the OnBackPressed registration in Start, removing the most recently
        // registered back handler.
        if (BackButtonHandler.Instance != null)
            BackButtonHandler.Instance.UnregisterLastBackHandler();

        if (StoreManager.Instance != null)
        {
            StoreManager.Instance.StoreItemsReady -= HandleStoreItemsReady;
            StoreManager.Instance.ItemPurchased -= HandleItemPurchased;
            StoreManager.Instance.PurchaseCancelled -= HandleItemCancelledFailed;
			StoreManager.Instance.PurchaseFailed -= HandleItemCancelledFailed;
            InternetChecker.GetInstance().InternetAvailabilityChecked -= HandleInternetAvailabilityChecked;
        }
    }

	private void RefreshStoreItems()
    {
		// Two passes put non-premium items first and premium ones after, each group keeping its
		// catalogue order: [P1, S1, P2, S2] becomes [S1, S2, P1, P2].
		IList<StoreItem> storeItems = new List<StoreItem>();

		foreach (var item in StoreManager.Instance.StoreItems)
		{
			if(item.IsPremium == true) 
				continue;

			storeItems.Add(item);
		}

		foreach (var item in StoreManager.Instance.StoreItems)
		{
			if(item.IsPremium == false) 
				continue;

			storeItems.Add(item);
		}

		SetStoreItems(storeItems);
	}

	private void CloseWaitingPopup()
	{
        if (m_waitingPopup != null)
		{ 
			// Closes whatever popup is on top, so this relies on the waiting popup still being the
			// topmost one.
			PopupManager.Instance.CloseTop();
            m_waitingPopup = null;
		}
	}

	public void SetStoreItems(IList<StoreItem> storeItems)
	{
		// The loop relies on NGUITools.Destroy taking the child out of the grid at once; with a
		// destroy that left it parented until the end of the frame, childCount would not drop and
		// the loop would not end.
		while(m_storeItemsGrid.transform.childCount > 0)
			NGUITools.Destroy(m_storeItemsGrid.transform.GetChild(0).gameObject);

		foreach(StoreItem storeItem in storeItems)
		{
		    GameObject storeItemGo = NGUITools.AddChild(m_storeItemsGrid.gameObject, m_storeItemControlPrefab.gameObject);
		    StoreItemControl storeItemControl = storeItemGo.GetComponent<StoreItemControl>();
			storeItemControl.SetStoreItem(storeItem);
			// Every rebuild creates fresh controls, so each buy button gets exactly one
			// subscription.
			storeItemControl.m_buyButton.Clicked += BuyButtonClicked;
		}

		m_storeItemsGrid.Reposition();
	}

	private void ShowWaitingPopup(string title, string text)
	{
        // Keeps a second waiting popup from stacking on the first.
        if (IsWaitingPopupOnScreen)
            return;

		m_waitingPopup = (WaitingPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.Waiting, true);
		m_waitingPopup.CancelButtonVisible = false;
		m_waitingPopup.SetText(title, text);
		m_waitingPopup.SetPortrait(PortraitPopup.Characters.agent);
	}

    private void ReturnFromShop()
    {
        // The source scene is set by StoreViewHelper.GoToCashShop; without it the player stays in
        // the shop and only an error is logged.
        if(string.IsNullOrEmpty(CashShopInputData.SourceScene))
        {
            Debug.LogError("CashShopInputData.SourceScene is null");
            return;
        }

        Fade.Instance().FadeIn((t)=>
            {
                AnalyticsProvider.TrackEvent(new LeaveShop(CashShopInputData.SourceScene));

                // Returning to the main menu restores the sub-state saved on entry, then resets
                // the stored value to MainMenu for the next visit.
                if(CashShopInputData.SourceScene == "MainMenu")
                {
                    MainMenuInputData.MainMenuState = CashShopInputData.MainMenuState;
                    CashShopInputData.MainMenuState = MainMenuState.MainMenu;
                }

                Application.LoadLevel(CashShopInputData.SourceScene);
            }, null, null, 3f);
    }

    private void HandleBackClicked(object sender)
    {
        ReturnFromShop();
    }

    public void BuyButtonClicked( object sender )
    {
        ButtonBehavior button = sender as ButtonBehavior;
        // Expects each buy button's UserData to be its StoreItemControl; another sender or missing
        // data ends in a null reference.
        var storeItemControl = button.UserData as StoreItemControl;

        StoreItem storeItem = storeItemControl.StoreItem;
        StoreManager.Instance.Purchase(storeItem.ItemId);
    }

    private void HandleStoreItemsReady(object sender)
    {
		RefreshStoreItems();
    }   

    private void HandleItemPurchased(object sender, StoreItem data)
    {
        CloseWaitingPopup();

        // Cancelling this popup leaves the shop; confirming has no handler here.
        YesNoPopup yesNo = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, m_UIRoot.transform);

        yesNo.Cancelled += (sender1) =>
            {
                ReturnFromShop();
            };

        yesNo.titleText = GlobalStrings.Instance.DictOfStrings["popup-cashPurchased-title"][0];
        yesNo.descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-cashPurchased-text"][0]);
        yesNo.confirmText = "Yes";
    }

    private void ShowItemCancelledFailedPopup(string itemID)
    {
        CloseWaitingPopup();

        YesNoPopup yesNo = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, m_UIRoot.transform);

        // Confirming tracks a retry event and starts the same purchase again, which can lead back
        // to this popup if it fails once more.
        yesNo.Confirmed += (s) =>
            {
                string currency;
                float price;
                float amountGems;
                float amountGold;

                StoreManager.Instance.GetPurchaseInfoByName(itemID, out currency, out price, out amountGems, out amountGold);

                AnalyticsProvider.TrackEvent(new AnalyticsEvents.FoxyTryAgain(itemID, (int)amountGems, (int)amountGold, Player.Instance.GetPlayerLevel()));

                StoreManager.Instance.Purchase(itemID);
            };

        yesNo.Cancelled += (s) =>
		{

		};

        yesNo.titleText = GlobalStrings.Instance.DictOfStrings["popup-cashPurchaseFailed-title"][0];
        yesNo.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-cashPurchaseFailed-text"][0];
        yesNo.confirmText = GlobalStrings.Instance.DictOfStrings["popup-cashPurchaseFailed-confirm"][0];
    }

    private void HandleItemCancelledFailed(object sender, string itemID)
    {
        // Failures and cancellations take the same path: record the id and recheck connectivity
        // before offering a retry.
        m_state = State.AfterPurchaseInternetCheck;
        m_lastItemID = itemID;

        InternetChecker.GetInstance().CheckInternetAvailability();
    }
}
