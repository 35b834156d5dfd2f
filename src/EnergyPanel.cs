/*
 * Shows the player's food energy as a row of strips and runs the refill flow that opens when the
 * panel is clicked. Instance methods handle the view: SetEnergy clamps and redraws, DecreaseEnergy
 * animates the top full strip, and Show/Hide fade the panel with a TweenAlpha. The refill flow is
 * static. ShowBuyEnergyPopup builds an EnergyPopup and wires its three choices to
 * ConfirmPurchase/BuyEnergy, ShowAdForEnergy/HandleAdWatched, and AskFriendsForEnergy with its
 * Facebook login and friend-picker handlers. Each path that finishes raises the static
 * OnEnergyBought and/or OnEnergyPopupClosed events for listeners.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class EnergyPanel : BasePanel
{
	public FoodStrip m_foodStripPrefab;
	public GameObject m_energyIntroductionInfo;

	private int m_energy;
	/// <summary>
	/// Upper bound for energy. The clamp in SetEnergy and every price and refill amount below are
	/// computed against it, e.g. refill amount = 10 − current.
	/// </summary>
	private static readonly int MaxEnergy = 10;
	public event EventHandler EnergyDecreaseAnimationFinished;

	/// <summary>
	/// Raised only after energy was added by the paid refill or a fully watched ad, never after the
	/// free refill.
	/// </summary>
	public static event Action OnEnergyBought;
	/// <summary>
	/// Raised when a refill path closes its popups: cancel, free-refill confirmation, paid
	/// purchase, sent friend requests, a rewarded ad, or the shop redirect.
	/// </summary>
	public static event Action OnEnergyPopupClosed;

	private TweenAlpha m_alphaTween;
	private static SingleOptionPopup m_lockingPopup;
	private bool testToggle;
	
	void Awake () 
	{
		// Clicking anywhere on the panel opens the refill popup.
		GetComponent<ButtonBehavior>().Clicked += ShowEnergyPopup;
	}

	void Start()
	{
		m_alphaTween = GetComponent<TweenAlpha>();

		// Until that tutorial step is completed, the panel starts faded out by playing the alpha
		// tween in reverse.
		if(TutorialManager.Instance.WasStepCompleted("run_for_cash_race") == false)
		{
			Hide(null);
		}
	}
	
	void OnEnable()
	{
		// The ad handler is static, so each enabled panel adds one more subscription. Removing it
		// in OnDisable matters: a leftover copy would run HandleAdWatched twice and grant the ad
		// reward twice.
		BellaTro.RewardedAdsService.Instance.AdWatched += HandleAdWatched;
	}
	
	void OnDisable()
	{
		BellaTro.RewardedAdsService.Instance.AdWatched -= HandleAdWatched;
	}

	public void ShowIntroductionInfo()
	{
		m_energyIntroductionInfo.SetActive(true);
		
		UILabel description = m_energyIntroductionInfo.GetComponentInChildren<UILabel>();
		description.text = GlobalStrings.Instance.DictOfStrings["energy-introduction"][0];
	}
	
	public void SetEnergy(int energy)
	{
		// Clamped so callers may pass out-of-range values: with energy 2, DecreaseEnergy(3) gives
		// −1, which is stored and shown as 0.
		m_energy = Mathf.Clamp(energy, 0, MaxEnergy);

		UpdateView(m_energy, MaxEnergy);
	}

	public void Show(EventHandler onTweenFinished)
	{
		// Clearing first drops the callback from a previous Show or Hide, so only the latest
		// caller is told when the tween ends.
		m_alphaTween.onFinished.Clear();

		EventDelegate.Callback tweenFinished = () =>
		{
			if(onTweenFinished != null)
			{
				onTweenFinished(this);
			}
		};

		m_alphaTween.AddOnFinished(new EventDelegate(tweenFinished));
		// Play(true) runs the tween forward (fade in); Hide uses Play(false) to run it in reverse.
		m_alphaTween.Play(true);
	}

	public void Hide(EventHandler onTweenFinished)
	{
		m_alphaTween.onFinished.Clear();
		
		EventDelegate.Callback tweenFinished = () =>
		{
			if(onTweenFinished != null)
			{
				onTweenFinished(this);
			}
		};
		
		m_alphaTween.AddOnFinished(new EventDelegate(tweenFinished));
		m_alphaTween.Play(false);
	}
	
	void Update () 
	{
		// Keyboard shortcuts: O fades the panel in and P fades it out, logging when each tween
		// ends.
		if(Input.GetKeyDown(KeyCode.O))
		{
			Show((sender) => { Debug.Log("Show energy panel onTweenFinished."); });
		}
		if(Input.GetKeyDown(KeyCode.P))
		{
			Hide((sender) => { Debug.Log("Hide energy panel onTweenFinished."); });
		}
	}

	private void ChangeStrip(int index, bool emptyToFull)
	{
		Transform oldstrip = GetTransformOfStrip(index);
		// Sprites cycle through the prefab arrays by index modulo length, e.g. index 7 with three
		// prefabs uses prefab 1. The new sprite takes the old one's parent and local position
		// before the old object is destroyed.
		UISprite newStrip = emptyToFull ? (UISprite)Instantiate(m_fillStrips[index % m_fillStrips.Length]) : (UISprite)Instantiate(m_emptyStrips[index % m_emptyStrips.Length]);
		newStrip.transform.parent = oldstrip.parent;
		newStrip.transform.localPosition = oldstrip.localPosition;
		newStrip.transform.localScale = Vector3.one;
		Destroy(oldstrip.gameObject);
	}

	/// <summary>
	/// Polls once per frame until the strip's legacy Animation stops, then raises
	/// EnergyDecreaseAnimationFinished.
	/// </summary>
	private IEnumerator WaitForDecreaseAnimationFinish(Transform animatedTransform)
	{
		while(animatedTransform != null && animatedTransform.animation.isPlaying)
		{
			yield return null;
		}

		if(EnergyDecreaseAnimationFinished != null)
		{
			EnergyDecreaseAnimationFinished(this);
		}
	}

	public void DecreaseEnergy(int energyValue)
	{
		// At zero there is no strip to animate and nothing to subtract.
		if(m_energy == 0)
		{
			return;
		}
		
		AudioManager.Sounds.Eat.Play();

		// Strips are zero-based, so with 4 energy the animated strip is index 3, the last full
		// one. This must run before SetEnergy lowers m_energy.
		GetTransformOfStrip(m_energy - 1).GetComponent<Animation>()
			.Play("DecFoodStripAnim");
		StartCoroutine(WaitForDecreaseAnimationFinish(GetTransformOfStrip(m_energy - 1)));

		SetEnergy(m_energy - energyValue);
	}

	public void IncreaseEnergy(int energyValue)
	{
		// Already full, so nothing is added.
		if(m_energy == MaxEnergy)
		{
			return;
		}

		SetEnergy(m_energy + energyValue);
	}

	public static EnergyPopup ShowBuyEnergyPopup()
	{
		return ShowBuyEnergyPopup(
			GlobalStrings.Instance.DictOfStrings["popup-energy-title"][0],
			GlobalStrings.Instance.DictOfStrings["popup-energy-wait"][0]);
	}

	public static EnergyPopup ShowBuyEnergyPopup(string titleText)
	{
		return ShowBuyEnergyPopup(titleText, GlobalStrings.Instance.DictOfStrings["popup-energy-wait"][0]);
	}

	/// <summary>
	/// Opens the energy popup, fills in its price and full state from the player's current energy,
	/// and connects its buttons to the static refill handlers.
	/// </summary>
	public static EnergyPopup ShowBuyEnergyPopup(string titleText, string bodyText)
	{
		EnergyPopup popup = (EnergyPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.Energy, false);
		popup.SetPortrait(PortraitPopup.Characters.meatDealer);
		popup.SetText(titleText, bodyText);
		popup.energyFull = Player.Instance.Energy.Value == MaxEnergy;
		// Price for topping up to full. With 7 energy and an EnergyUnitCost of 5, it is (10 − 7) ×
		// 5 = 15 diamonds. The label shows this even while the free refill is unused.
		popup.premiumPrice = (MaxEnergy - Player.Instance.Energy.Value) * GlobalSettings.Instance.EnergyUnitCost;
		popup.ChosenPremium += (sender) =>
		{
			// Diamonds are checked only once the free refill is spent, using the same formula as
			// BuyEnergy. For example, 4 energy at unit cost 5 costs 30, so a player with 20
			// diamonds gets the not-enough popup instead.
			if(Player.Instance.Energy.FreeRefillUsed &&
			   GlobalSettings.Instance.EnergyUnitCost * (MaxEnergy - Player.Instance.Energy.Value) >
			   Player.Instance.Diamonds)
			{
				NotEnoughDiamonds();
				return;
			}
			
			ConfirmPurchase();
		};
		popup.ChosenAd += (sender) => { ShowAdForEnergy(); };
		popup.ChosenFriends += (sender) => { AskFriendsForEnergy(); };
		popup.Cancelled += (sender) =>
		{
			if(OnEnergyPopupClosed != null)
			{
				OnEnergyPopupClosed();
			}
		};

		// With no ad views left, the watch-ad button is only darkened and stays clickable;
		// ShowAdForEnergy then shows the limit popup.
		if(Player.Instance.Energy.AdsForEnergyLeft <= 0)
		{
			popup.GreyOutEnergyButton();
		}
		return popup;
	}

	/// <summary>
	/// Click handler for the panel; the argument is ignored.
	/// </summary>
	public void ShowEnergyPopup(object dummy)
	{
		ShowBuyEnergyPopup();
	}

	/// <summary>
	/// Handles the premium choice once the diamond check in ShowBuyEnergyPopup has passed.
	/// </summary>
	private static void ConfirmPurchase()
	{
		// First a free 10 energy buy.
		if (!Player.Instance.Energy.FreeRefillUsed)
		{
			// BuyEnergy must run before FreeRefillUsed is set, because BuyEnergy charges diamonds
			// only when that flag is already true. Swapping these lines would charge for the free
			// refill.
			BuyEnergy();
			Player.Instance.Energy.FreeRefillUsed = true;
			Player.Instance.Save();

			// The popups close and OnEnergyPopupClosed is raised only when the player confirms
			// this message.
			SingleOptionPopup popup	= (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, false);
			popup.SetPortrait(PortraitPopup.Characters.agent);
			popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-freeRefillUsed-title"][0];
			popup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-freeRefillUsed-text"][0];
			popup.ButtonClicked += (sender) => 
			{
				PopupManager.Instance.CloseAll();
				if(OnEnergyPopupClosed != null)
				{
					OnEnergyPopupClosed();
				}
			};
		}
		else
		{
			BuyEnergy();
			// Paid path: all popups close at once, and listeners hear of the purchase before the
			// close event.
			PopupManager.Instance.CloseAll();
			if(OnEnergyBought != null)
			{
				OnEnergyBought();
			}
			if(OnEnergyPopupClosed != null)
			{
				OnEnergyPopupClosed();
			}
		}
	}

	/// <summary>
	/// On OK the player is flagged as having been asked, the flag is saved, and the friend request
	/// flow starts.
	/// </summary>
	public void LoginForFood()
	{
		SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		popup.SetText(GlobalStrings.Instance.DictOfStrings["popup-loginForFood-title"][0], GlobalStrings.Instance.DictOfStrings["popup-loginForFood-text"][0]);
		popup.SetPortrait(PortraitPopup.Characters.agent);
		popup.buttonText = "OK";
		popup.ButtonClicked += (sender) =>
		{
			Player.Instance.Energy.HustledToLoginForFood = true;
			Player.Instance.Save();
			AskFriendsForEnergy();
		};
	}

	/// <summary>
	/// Entry point for the friends option. When offline, it shows an error and stops. Without a
	/// valid Facebook session it logs in, and its callbacks lead to a general request or, once
	/// friends arrive, to the friend picker. With a session it sends the request straight away.
	/// </summary>
	private static void AskFriendsForEnergy()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-internetNotReachableTitle"][0];
			string message = GlobalStrings.Instance.DictOfStrings["popup-facebook-internetNotReachableMessage"][0];
			SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
			popup.SetText(title, message);
			return;
		}
		
		if (!FacebookCombo.isSessionValid())
		{
			// With no MainMenuFacebookManager in the scene, the request is dropped without any
			// popup.
			MainMenuFacebookManager facebookManager = FindObjectOfType<MainMenuFacebookManager>();
			if (facebookManager == null)
			{
				return;
			}
			
			facebookManager.Login(HandleFacebookLoginSuccessful, HandleFacebookLoginFailed, HandleUserFriendsArrived, HandleUserFriendsFetchFailed);
		}
		else
		{
			// Login not needed.
			HandleFacebookLoginSuccessful(null);
		}
	}

	private static void OnUserLoginStatusArrived(object sender, bool loggedIn)
	{
		if (loggedIn)
		{
			HandleAskForEnergyUserLoggedIn();
		}
		else
		{
			HandleAskForEnergyUserLoggedOut();
		}
	}

	private static void HandleAskForEnergyUserLoggedOut()
	{
		MainMenuFacebookManager facebookManager = FindObjectOfType<MainMenuFacebookManager>();
		if (facebookManager == null)
		{
			return;
		}
		
		facebookManager.Login(HandleFacebookLoginSuccessful, HandleFacebookLoginFailed, HandleUserFriendsArrived, HandleUserFriendsFetchFailed);
	}
	
	/// <summary>
	/// Sends the meat request with no chosen recipients, then listens for RequestSent to confirm
	/// it.
	/// </summary>
	private static void HandleFacebookLoginSuccessful(object sender)
	{
		MainMenuFacebookManager facebookManager = FindObjectOfType<MainMenuFacebookManager>();
		if (facebookManager == null)
		{
			return;
		}
		
		facebookManager.RequestMeat();
		facebookManager.RequestSent += OnMeatRequestSent;
	}

	/// <summary>
	/// Once the friend list has loaded, the player picks recipients in the friend picker.
	/// </summary>
	private static void HandleUserFriendsArrived(object sender)
	{
		HandleAskForEnergyUserLoggedIn();
	}

	private static void HandleUserFriendsFetchFailed(object sender)
	{
		HandleFacebookLoginFailed(sender);
	}

	private static void HandleFacebookLoginFailed(object sender)
	{
		string errorTitle = GlobalStrings.Instance.DictOfStrings["popup-facebook-loginFailedTitle"][0];
		string errorMessage = GlobalStrings.Instance.DictOfStrings["popup-facebook-loginFailedMessage"][0];
		SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		popup.SetText(errorTitle, errorMessage);
	}

	/// <summary>
	/// Opens the friend picker; its cancel button closes only that picker.
	/// </summary>
	private static void HandleAskForEnergyUserLoggedIn() 
	{
		MainMenuFacebookManager m_facebookManager = FindObjectOfType<MainMenuFacebookManager>();
		if (m_facebookManager == null)
		{
			return;
		}
		
		FriendPicker friendPicker = (FriendPicker)PopupManager.Instance.ShowPopup(PopupManager.Popup.FriendPicker, false);
		friendPicker.m_cancelButton.Clicked += (object sender) =>
		{
			PopupManager.Instance.CloseTop();
		};

		friendPicker.Title = GlobalStrings.Instance.DictOfStrings["friend-picker-title"][0];
		friendPicker.ActionText = GlobalStrings.Instance.DictOfStrings["friend-picker-action"][0];

		EventHandler<List<FacebookFriendEntry>> onFriendsSelected = null;
		// The handler removes itself after the first selection, so a second FriendsSelected from
		// the same picker sends no extra request and adds no extra RequestSent subscription.
		onFriendsSelected = (sender, data) =>
		{
			m_facebookManager.RequestMeat(data);
			m_facebookManager.RequestSent += OnMeatRequestSent;
			friendPicker.FriendsSelected -= onFriendsSelected;
		};
		
		friendPicker.FriendsSelected += onFriendsSelected;
	}

	/// <summary>
	/// Confirms that the requests went out and reports their count to analytics.
	/// </summary>
	private static void OnMeatRequestSent(object sender, List<FBAppRequest> requests)
	{
		MainMenuFacebookManager facebookManager = FindObjectOfType<MainMenuFacebookManager>();
		if (facebookManager == null)
		{
			return;
		}
		
		SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, false);
		popup.ButtonClicked += (s) => 
		{
			// Two CloseTop calls: the first closes this confirmation, the second the popup beneath
			// it.
			PopupManager.Instance.CloseTop();
			PopupManager.Instance.CloseTop();
			if(OnEnergyPopupClosed != null)
			{
				OnEnergyPopupClosed();
			}
		};

		string title = GlobalStrings.Instance.DictOfStrings["meat-request-sent-title"][0];
		string message = GlobalStrings.Instance.DictOfStrings["meat-request-sent-message"][0];
		popup.SetText(title, message);

		// Each send path subscribes just before requesting, so the handler removes itself to
		// answer once per request.
		facebookManager.RequestSent -= OnMeatRequestSent;
		
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookRequestSent(AnalyticsEvents.FacebookRequestSent.TYPE_MEAT_REQUEST, requests.Count));
	}

	private static void AdLimitExceeded()
	{
		SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		popup.SetText (
			GlobalStrings.Instance.DictOfStrings ["popup-adLimitExceeded-title"][0], 
			GlobalStrings.Instance.DictOfStrings ["popup-adLimitExceeded-text"][0]);
		popup.SetPortrait(PortraitPopup.Characters.agent);
	}

	/// <summary>
	/// The per-player ad limit is checked first, then whether the ad service has an ad ready.
	/// </summary>
	private static void ShowAdForEnergy()
	{
		if (Player.Instance.Energy.AdsForEnergyLeft <= 0)
		{
			AdLimitExceeded();
			return;
		}

		if (BellaTro.RewardedAdsService.Instance.IsAdReady())
		{
			// The panel's GameObject is passed as the invoker so HandleAdWatched can recognise
			// this ad when the service reports it.
			BellaTro.RewardedAdsService.Instance.ShowAd(FindObjectOfType<EnergyPanel>().gameObject);
		}
		else
		{
			// Something went wrong.
			string title = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-title"][0];
			string descriptionText = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-textFuckup"][0];
			
			SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, false);
			popup.buttonText = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-confirm"][0];
			popup.SetText(title, descriptionText);
			popup.ButtonClicked += (sender) =>
			{
				PopupManager.Instance.CloseTop();
			};
		}
	}

	private static void HandleAdWatched(BellaTro.RewardedAdsService.AdPlayedParameters args)
	{
		// Ads started by any object raise the same event; only those invoked with the panel's
		// GameObject are rewarded here.
		if(args.invoker != FindObjectOfType<EnergyPanel>().gameObject)
		{
			return;
		}
		
		if(args.isFullyWatched)
		{
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.RewardedAd("meat"));

			string title = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-title"][0];
			// The amount 1 in the text matches the single energy point granted below.
			string descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-adPlayed-textAfter"][0], 1);
			
			SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, false);
			popup.SetText(title, descriptionText);
			popup.buttonText = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-confirm"][0];
			popup.ButtonClicked += (sender) =>
			{
				PopupManager.Instance.CloseAll();
				if(OnEnergyBought != null)
				{
					OnEnergyBought();
				}
				if(OnEnergyPopupClosed != null)
				{
					OnEnergyPopupClosed();
				}
			};

			// The reward is applied when the ad result arrives, not when the popup is clicked: one
			// ad view is used, one energy is added, and both are saved.
			if(Player.Instance != null)
			{
				Player.Instance.Energy.AdsForEnergyLeft--;
				Player.Instance.Energy.Increase(1);
				Player.Instance.Save();

				ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.EnergySource(1f, "energyForAd"));
			}
		}
		else
		{
			// The ad wasn't fully watched so we do not give Energy but tell the player why.
			string title = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-title"][0];
			// An interrupted ad uses no ad view and gives no energy.
			string descriptionText = GlobalStrings.Instance.DictOfStrings["popup-adPlayer-interrupted"][0];
			
			SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, false);
			popup.SetText(title, descriptionText);
			popup.buttonText = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-confirm"][0];
			popup.ButtonClicked += (sender) =>
			{
				PopupManager.Instance.CloseTop();
			};
		}
	}

	private static SingleOptionPopup ShowAdStartedPopup()
	{
		SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-adPlayed-title"][0];
		return popup;
	}

	/// <summary>
	/// Confirming closes every popup, raises OnEnergyPopupClosed, then opens the cash shop.
	/// </summary>
	private static void NotEnoughDiamonds()
	{
		string diamondText = GlobalStrings.Instance.DictOfStrings ["currency-hard"][0];
		YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
		popup.SetPortrait(PortraitPopup.Characters.agent);
		popup.titleText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-title"][0], diamondText);
		popup.descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-text"][0], "&hard;");
		popup.confirmText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-confirm"][0];
		popup.Confirmed += (sender) => 
		{
			PopupManager.Instance.CloseAll();
			if(OnEnergyPopupClosed != null)
			{
				OnEnergyPopupClosed();
			}
			StoreViewHelper.GoToCashShop();
		};
	}

	/// <summary>
	/// Refills energy to full, charging diamonds unless the free refill is unused, and saves.
	/// </summary>
	private static void BuyEnergy() 
	{
		// We only reduce the diamonds if the player already used his free refill.
		if(Player.Instance.Energy.FreeRefillUsed)
		{
			// The cost and the refill amount are both read before Energy.Increase changes Value.
			// With 6 energy and unit cost 5, the player pays 20 diamonds and gains 4 energy.
			int diamondValue = GlobalSettings.Instance.EnergyUnitCost * (MaxEnergy - Player.Instance.Energy.Value);
			Player.Instance.Diamonds -= diamondValue;
			ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.ShoppingSink(diamondValue, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "energyPurchase"));
			// The displayed count drops by the same amount so the on-screen total stays in step
			// with the stored one.
			Player.Instance.DisplayedDiamonds -= diamondValue;
		}
		
		int energyAmount = MaxEnergy - Player.Instance.Energy.Value;
		Player.Instance.Energy.Increase(energyAmount);
		ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.EnergySource(energyAmount, "buyForPremium"));

		Player.Instance.Save();
	}

	private Transform GetTransformOfStrip(int index)
	{
		return m_allStrips[index].transform;
	}
}
