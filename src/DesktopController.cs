/*
 * Runs the main menu's start screen. OnEnable hooks the play, options, credits, more-apps and
 * social buttons and the SocialManager sign-in callback, and OnDisable unhooks the same set.
 * Achievements and leaderboards go through a deferred flow. A click while signed out records the
 * wanted action, shows hourglass indicators and starts sign-in. HandlePlayerAuthenticationFinished
 * then hides the indicators and runs the recorded action. App-shelf sound events are played
 * through one static AudioSource that is shared with static handlers.
 */
using UnityEngine;
using P31;
using TabTale.Plugins.PSDK;

public class DesktopController : MainMenuBaseController {
	// Inspector assigned

	public GameObject m_desktopPanel;
	public GameObject m_statusBar;
	public ButtonBehavior m_playAsGuestButton;
	public ButtonBehavior m_playLoggedInButton;
	public ButtonBehavior m_optionsButton;
	public ButtonBehavior m_creditsButton;
	public ButtonBehavior m_moreAppsButton;

	public GameObject m_socialLeaderboardsSandglass;
	public GameObject m_socialAchievementsSandglass;
	public ButtonBehavior m_socialButton;
	public UISprite m_socialButtonIcon;
	public UILabel m_socialButtonLabel;

	// Private

	#region ISocialManager messages

	private enum ActionAfterSocialSignIn {
		Nothing,
		ShowAchievements,
		ShowLeaderboards,
	}
	/// <summary>
	/// Set just before SignInToSocial, so HandlePlayerAuthenticationFinished knows which UI to open
	/// once authentication succeeds.
	/// </summary>
	private ActionAfterSocialSignIn m_actionAfterSocialSignIn;
	#endregion

	/// <summary>
	/// Fetched on the first Show call and reused after that.
	/// </summary>
	private IPsdkLocationManagerService 	_logMgr;
	/// <summary>
	/// Static because the app-shelf handlers are static. It holds the source set by the most recent
	/// Awake.
	/// </summary>
	private static AudioSource 				_as;
	private bool							_logMgrVisible = false;

		//-----------------------------------------------------------
	// MonoBehaviour implementation
	//-----------------------------------------------------------
	
	private void	Awake()
	{
		// Reuses an AudioSource already on the object, or adds one, so the app-shelf handlers
		// always have something to play through.
		_as = GetComponent<AudioSource>();
		if (_as == null)
		{
				_as = gameObject.AddComponent<AudioSource>() ;
		}
		PsdkAppShelfListnerService.Instance.onPlaySoundEvent+= appShelfOnPlaySound;
		PsdkAppShelfListnerService.Instance.onStartAnimationEndedEvent+= appShelfOnStartAnimationEnded;
		SetSocialGamingButtonIcon();
	}

	private static void appShelfOnPlaySound(AudioClip ac)
	{
		_as.clip = ac;
		_as.Play();
	}
	
	private static void appShelfOnStartAnimationEnded()
	{
		Debug.Log("appShelfOnStartAnimationEnded");
		_as.Stop();
	}

	public void Close()
	{
		IPsdkAppShelf appShelfService = PsdkSingleton<PSDKMgr>.Instance.GetAppShelf();
		appShelfService.Close();
		_logMgrVisible = false;
	}
	
	private void SetSocialGamingButtonIcon()
	{
		// MakePixelPerfect below resizes the widget to the new sprite's native size after the
		// sprite is swapped.
		m_socialButtonIcon.spriteName = "guiGPButton";
		m_socialButtonLabel.text = "GOOGLE PLAY";
		m_socialButtonIcon.MakePixelPerfect();
	}

	public void Show(string location)
	{
		if (_logMgr == null)
		{
			_logMgr = PsdkSingleton<PSDKMgr>.Instance.GetLocationManagerService();
		}
		_logMgr.Show(location);
		_logMgrVisible = true;
	}
	public void Update()
	{
		// On Android, Escape is the hardware back key. It closes the app shelf only while
		// _logMgrVisible is true.
		if ((Application.platform == RuntimePlatform.Android) && Input.GetKeyDown(KeyCode.Escape) && _logMgrVisible)
		{
			Debug.Log("AndroidBackButtonPressed:: AppShelf visible closing it");
			Close();
			return;
		}
	}


	#region IMainMenuController implementation

	public override void RequestGoBack()
	{
		Debug.Log("DesktopController.RequestGoBack()");

		// Asks before quitting. Each popup string comes from the first entry of its list in
		// GlobalStrings.
		YesNoPopup popup = (YesNoPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
		popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-quitGame-title"][0];
		popup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-quitGame-description"][0];
		popup.Confirmed += (object sender) =>
		{
			BackButtonHandler.Instance.OnApplicationQuits();
		};
	}

	#endregion

	private void OnEnable()
	{
		// Each subscription here has a matching removal in OnDisable. Without the pair,
		// re-enabling the object would attach the handlers twice.
		m_playAsGuestButton.Clicked += NextButtonClicked;
		m_playLoggedInButton.Clicked += NextButtonClicked;
		m_optionsButton.Clicked += OptionsButtonClicked;
		m_creditsButton.Clicked += CreditsButtonClicked;
		m_moreAppsButton.Clicked += MoreAppsClicked;
		m_socialButton.Clicked += SocialClicked;
		SocialManager.Instance.PlayerAuthenticationFinished += HandlePlayerAuthenticationFinished;
		AudioManager.Instance.PlayMusic(AudioManager.Music.Menu, 0f);
	}

	private void MoreAppsClicked(object sender)
	{
		AnalyticsProvider.TrackEvent(new EnterMoreApps());
		Show("moreApps");
	}

	private void OnDisable()
	{
		m_playAsGuestButton.Clicked -= NextButtonClicked;
		m_playLoggedInButton.Clicked -= NextButtonClicked;
		m_optionsButton.Clicked -= OptionsButtonClicked;
		m_creditsButton.Clicked -= CreditsButtonClicked;
		m_moreAppsButton.Clicked -= MoreAppsClicked;
		m_socialButton.Clicked -= SocialClicked;
		SocialManager.Instance.PlayerAuthenticationFinished -= HandlePlayerAuthenticationFinished;
	}

	private void HandlePlayerAuthenticationFinished (bool success)
	{
		// Unity's overloaded null check also catches objects that have been destroyed, such as a
		// closed popup's indicators.
		if (m_socialAchievementsSandglass != null && m_socialAchievementsSandglass.gameObject != null)
		{
			m_socialAchievementsSandglass.gameObject.SetActive(false);
		}

		if (m_socialLeaderboardsSandglass != null && m_socialLeaderboardsSandglass.gameObject != null)
		{
			m_socialLeaderboardsSandglass.gameObject.SetActive(false);
		}

		// On failure only the indicators are hidden. On success the action recorded before sign-in
		// is run, and Nothing opens no UI.
		if (success)
		{
			switch (m_actionAfterSocialSignIn)
			{
			case ActionAfterSocialSignIn.ShowAchievements:
				SocialManager.Instance.ShowAchievementUI();
				break;
			case ActionAfterSocialSignIn.ShowLeaderboards:
				SocialManager.Instance.ShowLeaderboardsUI();
				break;
			}
		}
	}

	#region IMainMenuController implementation

	public override void Activate()
	{
		m_desktopPanel.SetActive(true);
		m_statusBar.SetActive(false);
		RegisterDefaultBackButtonBehaviour();
	}

	public override void Deactivate()
	{
		// Plays the panel's default animation and leaves the panel active.
		m_desktopPanel.animation.Play();
	}

	#endregion

	// UI events

	private void OptionsButtonClicked(object sender)
	{
		OptionsPopup popup = (OptionsPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.Options, false);
		popup.SetOptionsMode(OptionsPopup.OptionsMode.Full);
	}

	private void CreditsButtonClicked(object sender)
	{
		Application.LoadLevel("Credits");
	}

	private void SignInToSocial()
	{
		// Starts sign-in only when not signed in and no attempt is running. The indicators stay on
		// until the authentication callback turns them off.
		if (!SocialManager.Instance.IsServiceAuthenticated() && !SocialManager.Instance.IsAuthenticating)
		{
			m_socialAchievementsSandglass.gameObject.SetActive(true);
			m_socialLeaderboardsSandglass.gameObject.SetActive(true);
			
			SocialManager.Instance.SignIn();
		}
	}

	private void SocialClicked(object sender)
	{
		SocialGamingPopup popup = (SocialGamingPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SocialGaming, false);
		popup.AchievementsClicked += SocialAchievementsClicked;
		popup.LeaderboardsClicked += SocialLeaderboardsClicked;
		// Points the indicator fields at this popup's own hourglasses, so the sign-in and callback
		// code act on the popup that was opened last.
		m_socialAchievementsSandglass = popup.m_achievementsSandglass.gameObject;
		m_socialLeaderboardsSandglass = popup.m_leaderboardsSandglass.gameObject;

		// Matches the new popup to the current state. If a sign-in is already running, its
		// hourglasses show at once.
		InitializeSocialElements();
	}

	private void SocialLeaderboardsClicked()
	{
		if (SocialManager.Instance.IsServiceAuthenticated())
		{
			SocialManager.Instance.ShowLeaderboardsUI();
		}
		else if ( ! SocialManager.Instance.IsAuthenticating)
		{
			m_actionAfterSocialSignIn = ActionAfterSocialSignIn.ShowLeaderboards;
			SignInToSocial();
		}
	}

	private void SocialAchievementsClicked()
	{
		if (SocialManager.Instance.IsServiceAuthenticated())
		{
			SocialManager.Instance.ShowAchievementUI();
		}
		else if (!SocialManager.Instance.IsAuthenticating)
		{
			m_actionAfterSocialSignIn = ActionAfterSocialSignIn.ShowAchievements;
			SignInToSocial();
		}
	}

	private void InitializeSocialElements()
	{
		bool isAuthenticating = SocialManager.Instance.IsAuthenticating;
		m_socialAchievementsSandglass.gameObject.SetActive(isAuthenticating);
		m_socialLeaderboardsSandglass.gameObject.SetActive(isAuthenticating);
	}

	private void NextButtonClicked(object sender)
	{
		// The guest and logged-in play buttons both lead to the same main-menu state.
		RequestMainMenuStateChange(MainMenuState.MainMenu);
	}
}
