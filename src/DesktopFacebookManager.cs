/*
 * Runs the login screen. It chooses between the social login, guest and play buttons, reacts to
 * the Prime31 session-opened and login-failed events, and shows a popup when the first-login bonus
 * is paid. A successful login, or a still-valid session for a player who already got the bonus,
 * marks the player enabled and fetches their profile. The profile then starts the friend-list
 * fetch for FacebookPictureCache and the profile-picture fetch that shows the welcome message.
 * Time.timeScale is set to 0 on logout and back to 1 after a login succeeds or fails.
 */
using System;
using UnityEngine;

using Prime31;
/// <summary>
/// Desktop Facebook manager.
/// </summary>
public class DesktopFacebookManager : MonoBehaviour
{
	/// <summary>
	/// SetLoginButtonState toggles these buttons together, so only one of the login-or-guest pair
	/// and the play button is visible at a time.
	/// </summary>
	public ButtonBehavior m_fbLoginButton;

	public ButtonBehavior m_playAsGuestButton;
	public ButtonBehavior m_playButton;

	public WelcomeMessage m_welcomeMessage;
	private void Start()
	{
		NetworkReachability networkReachability = Application.internetReachability;
		// if the user has no internet or it already logged in, maybe they allready logged in
		bool alreadyLoggedIn = Player.Instance.WasFacebookLoginBonusAwarded || networkReachability == NetworkReachability.NotReachable;

		// DetectFacebookLoginState runs next and may replace this first button state.
		SetLoginButtonState(alreadyLoggedIn);

		// detect FB login state
		DetectFacebookLoginState();
	}

	private void OnEnable()
	{
		// These login events and clicks are removed again in OnDisable, so a disabled screen gets no
		// login callbacks.
		FacebookManager.sessionOpenedEvent += OnUserLoggedIn;
		FacebookManager.loginFailedEvent += OnUserFailedToLogIn;

		m_fbLoginButton.Clicked += OnFbLoginButtonClicked;
		m_playButton.Clicked += OnPlayButtonClicked;
		// subscribe to login bonus awarded event
		if (Player.Instance != null)
		{
			Player.Instance.FacebookLoginBonusAwarded += OnFacebookLoginBonusAwarded;
		}
	}

	private void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= OnUserLoggedIn;
		FacebookManager.loginFailedEvent -= OnUserFailedToLogIn;

		m_fbLoginButton.Clicked -= OnFbLoginButtonClicked;
		m_playButton.Clicked -= OnPlayButtonClicked;
		if (Player.Instance != null)
		{
			Player.Instance.FacebookLoginBonusAwarded -= OnFacebookLoginBonusAwarded;
		}
	}

	private void OnPlayButtonClicked(object sender)
	{
		m_welcomeMessage.HideMessage();
	}

	/// <summary>
	/// The bonus amount fills the {0} placeholder of the localized message. Index 0 takes the first
	/// entry stored for each key.
	/// </summary>
	private void OnFacebookLoginBonusAwarded(object sender, int amount)
	{
		SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		var title = GlobalStrings.Instance.DictOfStrings["popup-facebook-firstLoginTitle"][0];
		var message = string.Format(GlobalStrings.Instance.DictOfStrings["popup-facebook-firstLoginMessage"][0], amount.ToString());
		popup.SetText(title, message);
	}

	private void OnFbLoginButtonClicked(object sender)
	{
		// Only the friends read permission is requested. The outcome arrives through
		// sessionOpenedEvent or loginFailedEvent, not from this call.
		FacebookCombo.loginWithReadPermissions(new string[] { "user_friends" });

	}
	/// <summary>
	/// Logging out pauses the game with a time scale of 0. Only a later login success or failure
	/// sets it back to 1.
	/// </summary>
	private void OnFbLogoutButtonClicked(object sender)
	{
		Player.Instance.FacebookEnabled = false;
		// Log out from Facebook
		FacebookCombo.logout();
		SetLoginButtonState(false);

		Time.timeScale = 0;
	}

	/// <summary>
	/// When true, only the play button is shown. When false, the login and guest buttons are shown
	/// and play is hidden. FillLabels then refreshes the localized text on the newly visible
	/// buttons.
	/// </summary>
	private void SetLoginButtonState(bool loggedIn)
	{
		if (loggedIn)
		{
			// hide the login button
			m_fbLoginButton.gameObject.SetActive(false);
			// show the play button :)
			m_playButton.gameObject.SetActive(true);
			m_playAsGuestButton.gameObject.SetActive(false);
		}
		else
		{
			// show the login button
			m_fbLoginButton.gameObject.SetActive(true);
			// hide the play button :)
			m_playAsGuestButton.gameObject.SetActive(true);
			m_playButton.gameObject.SetActive(false);
		}
		GlobalStrings.Instance.FillLabels();
	}

	public void OnUserLoggedIn()
	{
		Debug.Log("DesktopFacebookManager.OnUserLoggedIn()");
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookLoggedIn(true));
		PostLoggedInActions();
	}

	/// <summary>
	/// Sets the player's enabled flag before the profile request goes out, then shows the play
	/// button and resumes time.
	/// </summary>
	private void PostLoggedInActions()
	{
		Player.Instance.FacebookEnabled = true;
		Facebook.instance.getMe(OnMeResultArrived);
		SetLoginButtonState(true);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Handles four cases. An invalid session without the bonus shows the login buttons. An invalid
	/// session with the bonus keeps the play state from Start. A valid session with the bonus
	/// reruns the post-login steps. A valid session without the bonus changes nothing.
	/// </summary>
	public void DetectFacebookLoginState()
	{
		var isLoggedIn = FacebookCombo.isSessionValid();
		if (!isLoggedIn)
		{
			// Facebook not logged in - maybe because of token time out
			Player.Instance.FacebookEnabled = false;
			if (!Player.Instance.WasFacebookLoginBonusAwarded)
			{
				SetLoginButtonState(false);
			}
		}
		else
		{
			if (Player.Instance.WasFacebookLoginBonusAwarded)
			{
				// Facebook already logged in
				PostLoggedInActions();
			}
		}
	}

	private void OnFriendsArrived(FacebookFriendsResult friends)
	{

	}

	public void OnUserLoggedOut()
	{
		Debug.Log("DesktopFacebookManager.OnUserLoggedOut()");
		SetLoginButtonState(false);
	}

	/// <summary>
	/// Restores the login buttons and normal time, tells the player, and reports the failed login
	/// to analytics.
	/// </summary>
	public void OnUserFailedToLogIn(P31Error error)
	{
		// login button , show it again
		SetLoginButtonState(false);
		Time.timeScale = 1;
		SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
		popup.SetText(GlobalStrings.Instance.DictOfStrings["popup-facebook-loginFailedTitle"][0], GlobalStrings.Instance.DictOfStrings["popup-facebook-loginFailedMessage"][0]);
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookLoggedIn(false));
	}

	/// <summary>
	/// The picture is stored on the player even when this screen is inactive, but the welcome
	/// message is shown only while its object is active.
	/// </summary>
	public void OnUserProfilePictureArrived(Texture2D picture)
	{
		if (picture == null)
		{
			return;
		}

		Player.Instance.FacebookProfilePicture = picture;

		// check if our game object is active before calling welcome message activated function
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		// FacebookName is set in OnMeResultArrived before the picture fetch starts, so it is
		// filled by the time this runs.
		string welcomeMessage = "WELCOME " + Player.Instance.FacebookName.ToUpper();
		m_welcomeMessage.ShowMessage(Player.Instance.FacebookProfilePicture, welcomeMessage);
	}

	private void OnMeResultArrived(string error, FacebookMeResult result)
	{
		// With no profile, the friend and picture fetches never start, so neither the friend names
		// nor the welcome message appear.
		if (result == null)
		{

			if (!string.IsNullOrEmpty(error))
			{
				Debug.Log("fetching me error: " + error);
			}

			return;
		}
		Player.Instance.FacebookName = result.name;
		Player.Instance.FacebookLastName = result.last_name;
		Player.Instance.FacebookId = result.id;
		if (!string.IsNullOrEmpty(result.email))
		{
			// The address is passed to the mailing list only when the profile includes one.
			MailChimp.Instance().AddMailIfNeeded(result.email, null);
		}
		else
		{
			Debug.Log("DesktopFacebookManager.OnMeResultArrived: result.email is null or empty.");
		}

		// fetch friends
		Facebook.instance.getFriends(delegate (string getFriendsError, FacebookFriendsResult friends)
		{
			if (string.IsNullOrEmpty(getFriendsError))
			{
				// Stores the list that FacebookPictureCache.GetFriendName later searches.
				FacebookPictureCache.Instance.SetFriends(friends);
			}
			else
			{
				Debug.LogError("Couldn't get user's friends: " + getFriendsError);
			}
		});

		// fetch profile image
		Facebook.instance.fetchProfileImageForUserId(Player.Instance.FacebookId, OnUserProfilePictureArrived);
	}
}
