/*
 * Keeps the local player record in step with its server copy. Initialize sends the player, and the
 * first successful save marks the player verified and stores any new remote id locally. After that
 * success it flushes pending work: a push-installation save, and a resave if the Facebook id
 * differs from the one last confirmed. Events from notifications and the player only mark work as
 * pending until verification. A not-found reply clears the remote id and retries once.
 */
using UnityEngine;

public class RemotePlayerSaveLogic : MonoBehaviour
{
	private RemotePlayerData m_remotePlayerData;

	private bool m_isFacebookIdWaitingForSave = false;
	private bool m_isInstallationIdWaitingForSave = false;
	/// <summary>
	/// False until the first successful save; until then Facebook and installation updates are only
	/// flagged, not sent.
	/// </summary>
	private bool m_isPlayerVerified = false;
	/// <summary>
	/// Set by the first not-found reply and cleared by any success, so a second not-found in a row
	/// gives up instead of looping.
	/// </summary>
	private bool m_alreadyHadWrongPlayerRemoteId;
	/// <summary>
	/// Sent captures the id at send time and saved copies it only on success, so an id that arrives
	/// while a save is in flight still differs and causes a resave.
	/// </summary>
	private string m_facebookIdSavedOnServer = null;
	private string m_facebookIdSentToServer = null;

	void Awake()
	{
		// These subscriptions require NotificationsManager and Player instances to exist when this
		// component wakes.
		DontDestroyOnLoad(this);
		NotificationsManager.Instance.RegisteredForPushNotifications += HandleRegisteredForPushNotifications;
		NotificationsManager.Instance.InstallationSavedOnServer += HandleInstallationSavedOnServer;
		Player.Instance.FacebookUserInfoArrived += HandleFacebookUserInfoArrived;

		m_remotePlayerData = new RemotePlayerData();
		m_remotePlayerData.Failed += HandleRemotePlayerDataFailed;
		m_remotePlayerData.FailedNotFound += HandleRemotePlayerDataFailedNotFound;
		m_remotePlayerData.SavedSuccessfull += HandleSavedSuccessfull;
	}

	public void Initialize()
	{
		SaveOnServer();
	}
	
	private void SaveOnServer()
	{
		// Captured before the background save starts, so later id changes are not mistaken for
		// what the server received.
		m_facebookIdSentToServer = Player.Instance.FacebookId;
		m_remotePlayerData.SavePlayerInBackground(Player.Instance);
	}

	private void SaveRemotelyIfReady()
	{
		if (!m_isPlayerVerified)
			return;

		// Resaves only when the current Facebook id differs from the last id the server confirmed,
		// so repeated arrivals of the same id send nothing.
		if (m_isFacebookIdWaitingForSave && m_facebookIdSavedOnServer != Player.Instance.FacebookId)
		{
			SaveOnServer();
			return;
		}
	}

	private void SaveInstallationIfReady()
	{
		if (!m_isPlayerVerified)
			return;

		if (m_isInstallationIdWaitingForSave)
		{
			// Uses the stored remote id; the pending flag is cleared only when
			// InstallationSavedOnServer fires.
			NotificationsManager.Instance.SaveInstallationOnServer(Player.Instance.RemoteId);
			return;
		}
	}

	private void OnRemoteIdChanged()
	{
		// Without a device token the flag stays unset here; HandleRegisteredForPushNotifications
		// sets it once registration completes.
		if (Player.Instance.HasRemoteId && NotificationsManager.Instance.IsInitializedWithDeviceToken())
		{
			m_isInstallationIdWaitingForSave = true;
		}
	}

	private void HandleInstallationSavedOnServer(object sender)
	{
		m_isInstallationIdWaitingForSave = false;
	}
	
	private void HandleRegisteredForPushNotifications(object sender)
	{
		m_isInstallationIdWaitingForSave = true;
		SaveInstallationIfReady();
	}

	private void HandleFacebookUserInfoArrived(object sender)
	{
		Debug.Log(string.Format("FacebookId = {0} arrived, Saving Player locally", Player.Instance.FacebookId));
		m_isFacebookIdWaitingForSave = true;
		SaveRemotelyIfReady();
	}

	private void HandleSavedSuccessfull(object sender, string remotePlayerId)
	{
		Debug.Log("Sucessfully saved player data on Parse.com with id=" + remotePlayerId);
		m_isPlayerVerified = true;
		m_alreadyHadWrongPlayerRemoteId = false;

		// An empty id from the server is ignored, and the local player is saved only when the id
		// actually changes.
		if( Player.Instance.RemoteId != remotePlayerId && !string.IsNullOrEmpty(remotePlayerId) )
		{
			Player.Instance.RemoteId = remotePlayerId;
			Player.Instance.Save();
			OnRemoteIdChanged();
		}

		// The installation save runs before the Facebook check so that it uses a remote id just
		// adopted above.
		m_facebookIdSavedOnServer = m_facebookIdSentToServer;
		SaveInstallationIfReady();
		SaveRemotelyIfReady();
	}

	private void HandleRemotePlayerDataFailed(object sender)
	{
		Debug.LogError("Couldn't save Player data on Parse.com");
	}

	private void HandleRemotePlayerDataFailedNotFound(object sender)
	{
		// Example: the first not-found clears the remote id and resends; if the resend is also
		// not-found before any success, this logs and stops retrying.
		if (m_alreadyHadWrongPlayerRemoteId)
		{
			Debug.LogError("Couldn't save Player on Parse.com (second attempt) second time, aborting future attempts");
			return;
		}

		Debug.LogError("Couldn't save Player data on Parse.com (first attempt): Player with remote id = " + Player.Instance.RemoteId + " doesn't exist");
		m_alreadyHadWrongPlayerRemoteId = true;
		
		Debug.LogError("Reseting player's remote id and saving...");
		Player.Instance.RemoteId = string.Empty;
		Player.Instance.Save();
		SaveOnServer();
	}
}
