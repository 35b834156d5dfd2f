/*
 * Queues reminder notifications in memory and hands them to the Android local-notification library
 * only when the app is paused or quits, then cancels every known one when the app resumes. Each
 * BasePushNotification subclass builds its text from the first localized string under its message
 * key and carries a fixed type id. That id is also the Android notification id and the intent
 * extra read by HasEnteredFromNotification. NotificationsManager is a singleton that persists
 * across scenes: callers queue notifications with SchedulePush while the app runs, and every
 * ClearNotifications call empties that queue. RemotePlayerData saves the player to the Parse
 * backend and reports the outcome through events on the main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Parse;
using UnityEngine;

public class AnimalDeliveryPush : BasePushNotification
{
	/// <summary>
	/// Id and NotificationTypeId return the same number. A new type needs its own unique number in
	/// both and must be added to NotificationsManager's id list, or ClearNotifications will not
	/// cancel it.
	/// </summary>
	public const int Id = 1;

	private const string MessageId = "notification-training";

	public AnimalDeliveryPush(DateTime fireDate, string animalType)
	{
		var animal = GlobalSettings.Instance.FindAnimal(animalType);

		// Takes the first entry of the localized string list and puts the animal's display name
		// into its {0} placeholder; a null result from FindAnimal throws here.
		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], animal.Name);
		FireDate = fireDate;
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class AnimalWentSleepPush : BasePushNotification
{
	public const int Id = 2;

	private const string MessageId = "notification-sleep";

	public AnimalWentSleepPush(DateTime fireDate, string animalType)
	{
		var animal = GlobalSettings.Instance.FindAnimal(animalType);

		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], animal.Name);
		FireDate = fireDate;
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public abstract class BasePushNotification
{
	public BasePushNotification()
	{
		Parameters = new Dictionary<string, string>();
	}

	public abstract int NotificationTypeId { get; }

	public string Title { get; set; }
	public string Message { get; set; }
	public DateTime FireDate { get; set; }

	public Dictionary<string, string> Parameters { get; set; }

	public void AddParam(string name, string value)
	{
		// Dictionary.Add throws ArgumentException when a name is added twice, so each parameter
		// name can be set only once per notification.
		Parameters.Add(name, value);
	}
}

public class BossFightNotification : BasePushNotification
{
	public const int Id = 3;

	private const string MessageId = "notification-boss";

	public BossFightNotification(DateTime fireDate, string bossName)
	{
		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], bossName);
		FireDate = fireDate;
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class DailyRacingExpirationNotification : BasePushNotification
{
	public const int Id = 4;

	private const string MessageId = "notification-daily-expiration";

	public DailyRacingExpirationNotification(DateTime fireDate)
	{
		Message = GlobalStrings.Instance.DictOfStrings[MessageId][0];
		FireDate = fireDate;
		Debug.Log("DailyRacingExpirationNotification - fire date: " + fireDate);
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class FullMeatPush : BasePushNotification
{
	public const int Id = 5;

	private const string MessageId = "notification-energy-restored";

	public FullMeatPush(DateTime fireDate)
	{
		Message = GlobalStrings.Instance.DictOfStrings[MessageId][0];
		FireDate = fireDate;
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class InactiveFor1DayNotification : BasePushNotification
{
	public const int Id = 6;

	private const string MessageId = "notification-inactive-1d";

	public InactiveFor1DayNotification()
	{
		// With no active animal the constructor returns early, leaving Message null and FireDate
		// at DateTime.MinValue, so RegisterPushAndroid skips it as already past.
		if (Player.Instance.ActiveAnimal == null)
			{ return; }

		string animalName = Player.Instance.ActiveAnimal.AnimalName;
		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], animalName);

		// Fires 24 hours after construction, measured in local time.
		FireDate = DateTime.Now.AddDays(1);
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class InactiveFor5DayNotification : BasePushNotification
{
	public const int Id = 7;

	private const string MessageId = "notification-inactive-5d";

	public InactiveFor5DayNotification()
	{
		if (Player.Instance.ActiveAnimal == null)
			{ return; }

		string animalName = Player.Instance.ActiveAnimal.AnimalName;
		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], animalName);

		FireDate = DateTime.Now.AddDays(5);
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class UpgradeDeliveryPush : BasePushNotification
{
	public const int Id = 8;

	private const string MessageId = "notification-upgrade";

	public UpgradeDeliveryPush(DateTime fireDate, string animalType, string upgradeType)
	{
		var animal = GlobalSettings.Instance.FindAnimal(animalType);

		Message = string.Format(GlobalStrings.Instance.DictOfStrings[MessageId][0], animal.Name);
		FireDate = fireDate;
	}

	public override int NotificationTypeId
	{
		get { return Id; }
	}
}

public class NotificationsManager : MonoBehaviour
{
	private const string AndroidIntentNotificationIdExtraName = "notification_id";

	/// <summary>
	/// Set by the first Awake and never replaced.
	/// </summary>
	private static NotificationsManager m_instance;

	private bool m_isRegisteredForPushNotifications;

	/// <summary>
	/// Notifications waiting for the next pause or quit; nothing in this list reaches the OS before
	/// then.
	/// </summary>
	private List<BasePushNotification> m_localNotifications;

	/// <summary>
	/// Every type id that ClearNotifications cancels, built from each subclass's Id.
	/// </summary>
	private List<int> m_notificationIds;

	public NotificationsManager()
	{
		m_localNotifications = new List<BasePushNotification>();
		var ids = new List<int>();
		ids.Add(AnimalDeliveryPush.Id);
		ids.Add(AnimalWentSleepPush.Id);
		ids.Add(BossFightNotification.Id);
		ids.Add(DailyRacingExpirationNotification.Id);
		ids.Add(FullMeatPush.Id);
		ids.Add(InactiveFor1DayNotification.Id);
		ids.Add(InactiveFor5DayNotification.Id);
		ids.Add(UpgradeDeliveryPush.Id);

		m_notificationIds = ids;
	}

	public static NotificationsManager Instance
	{
		get
		{
			return m_instance; 
		}
	}

	public bool IsInitialized
	{
		get { return m_isRegisteredForPushNotifications; }  
	}

	public event EventHandler NotificationsCleared;

	public event EventHandler RegisteredForPushNotifications;

	public event EventHandler InstallationSavedOnServer;

	private void Awake()
	{
		// Only the first instance becomes the singleton; Instance never points to a later copy.
		if(m_instance != null)
			{ return; }

		m_instance = this;
		// Keeps the manager alive across scene loads so the queue survives them.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	private void Start()
	{
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// On going to background, the launch-from-notification extra is wiped first so an id left
		// from an earlier launch is not read later, and then the queue is registered. On coming
		// back, every scheduled and visible notification is cancelled and the queue is emptied, so
		// reminders for the next pause must be queued again.
		if(pauseStatus == true)
		{
			AndroidNativeUtils.ClearIntentExtra(AndroidIntentNotificationIdExtraName);
			RegisterLocalNotifications();
		}
		else
		{
			ClearNotifications();
		}
	}

	private void OnApplicationQuit()
	{
		// Quitting registers the queue exactly as pausing does, so queued reminders are handed to
		// the OS before the app exits.
		AndroidNativeUtils.ClearIntentExtra(AndroidIntentNotificationIdExtraName);
		RegisterLocalNotifications();
	}

	public void SchedulePush(BasePushNotification push)
	{
		// No duplicate check: the same type can be queued twice, and both are registered under one
		// type id.
		m_localNotifications.Add(push);
	}

	public void EnablePushNotifications()
	{
		Debug.Log("Notifications available only in ios");
	}

	/// <summary>
	/// StartCoroutine is called with the method name as a string, so renaming RefreshNotifications
	/// breaks the call without a compile error.
	/// </summary>
	public void Initialize()
	{
		// cleanup old notifications
		ClearNotifications();

		// start update notifications
		StartCoroutine("RefreshNotifications");
	}

	public void ClearNotifications()
	{
		Debug.Log("Cancelling all local notifications");

		// Emptying the queue here also drops anything scheduled since the last pause.
		m_localNotifications.Clear();

		BellaTroAndroidLib.LocalNotifications.ClearAllVisibleNotifications();

		// Cancels by every known type id rather than from the queue, so notifications registered
		// in an earlier session are cancelled too.
		foreach(int notificationId in m_notificationIds)
		{
			BellaTroAndroidLib.LocalNotifications.CancelScheldugedNotification(notificationId);
		}
		ClearBadgeIcon();

		if(NotificationsCleared != null)
		{
			NotificationsCleared(this);
		}
	}

	private void ClearBadgeIcon()
	{
		SystemUtils.ClearBadgeIcon();
	}

	public void SaveInstallationOnServer(string playerId)
	{
	}

	protected void OnRegisteredForPushNotifications()
	{
		Debug.Log("Registered for push notifications");
		if(RegisteredForPushNotifications != null)
		{
			RegisteredForPushNotifications(this);
		}
	}

	public bool IsConnectedWithPlayer()
	{
		return false;
	}

	public bool IsInitializedWithDeviceToken()
	{
		return false;
	}

	protected void OnLocalNotificationReceived(LocalNotification notification)
	{
		Debug.Log("Local notificatiopn received");
	}

	private IEnumerator RefreshNotifications()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
		}
	}

	public void NotifyInstallationSaved(bool success)
	{
		if(success == true)
		{
			Debug.Log("Installation successfully saved on server");
			if(InstallationSavedOnServer != null)
			{
				InstallationSavedOnServer(this);
			}
		}
		else
		{
			Debug.Log("Couldn't save Installation on server");
		}
	}

	public void SendAskForFoodPushNotification(string userName, string[] userFbIds)
	{
		var parameters = new Dictionary<string, object>();
		parameters["userName"] = userName;
		parameters["userFbIds"] = userFbIds;

		Debug.Log("Sending ask-for-food push notification to " + userFbIds.Length + " persons...");
		// The returned task is not kept, so the caller gets no result or error from the cloud
		// function. userFbIds must be non-null because the log line above reads its Length.
		ParseCloud.CallFunctionAsync<string>("SendPushForFoodRequest", parameters);
	}

	private void RegisterLocalNotifications()
	{
		foreach(BasePushNotification notification in m_localNotifications)
		{
			RegisterPushAndroid(notification);
		}
	}

	private void RegisterPushAndroid(BasePushNotification notification)
	{
		// Past dates are skipped, which also drops notifications whose FireDate was never set.
		if(notification.FireDate < DateTime.Now)
			{ return; }

		// The delay is the remaining time in seconds, so a FireDate one day ahead gives about
		// 86400. The title is a fixed string, and the type id serves as the Android id, so two
		// notifications of one type share it.
		BellaTroAndroidLib.LocalNotifications.RegisterNotification(notification.NotificationTypeId, 
			"Creature Racer", 
			notification.Message, 
			(float)(notification.FireDate - DateTime.Now).TotalSeconds);
	}

	public static bool HasEnteredFromNotification()
	{
		// The extra defaults to 0 when absent. Every type id starts at 1, so any nonzero value
		// means the app was opened from a notification.
		return AndroidNativeUtils.GetIntentIntExtra(AndroidIntentNotificationIdExtraName, 0) == 0 ? false : true;
	}

	public static LocalNotificationId GetNotificationSource()
	{
		// Returns the raw type id cast to LocalNotificationId, or 0 when the app was not launched
		// from a notification.
		return (LocalNotificationId)AndroidNativeUtils.GetIntentIntExtra(AndroidIntentNotificationIdExtraName, 0);
	}
}

/// <summary>
/// Bindings to natively linked functions; "__Internal" resolves them inside the app binary itself,
/// as with iOS static plugins.
/// </summary>
public class ParseInstallationClassProxy : MonoBehaviour
{
	[DllImport ("__Internal")]
	public static extern void InitializeParse();

	[DllImport ("__Internal")]
	public static extern bool IsInstallationInitializedWithDeviceToken();

	[DllImport ("__Internal")]
	public static extern void SaveInstallationOnServer(byte[] deviceToken, int deviceTokenLength, string playerId);

	[DllImport ("__Internal")]
	public static extern bool IsInstallationConnectedWithPlayer();
}

public class ParseNativeProxyCallback : MonoBehaviour
{
	/// <summary>
	/// Native code reports the save result as a string: "1" means success and any other value means
	/// failure.
	/// </summary>
	public void InstallationSaved(string message) {
		// call notif manager
		NotificationsManager.Instance.NotifyInstallationSaved(message == "1" ? true : false);
	}
}

public class RemotePlayerData
{
	private static readonly string PlayerClassName = "Player";

	private static readonly string SoftMoneyColumnName = "SoftMoney";
	private static readonly string HardMoneyColumnName = "HardMoney";
	/// <summary>
	/// The column name is used as it stands; it holds the array of animal type strings.
	/// </summary>
	private static readonly string AnimalsColumnName = "AnimalsMoney";

	private static readonly string FacebookIdColumnName = "FacebookId";

	public event EventHandler Failed;
	public event EventHandler FailedNotFound;

	public event EventHandler<string> SavedSuccessfull;

	public void SavePlayerInBackground(Player player)
	{
		var currentPlayer = new ParseObject(PlayerClassName);

		// Without a remote id a new Player row is created; with one, ObjectId is preset so the
		// save updates that row.
		if(player.HasRemoteId)
		{
			currentPlayer.ObjectId = player.RemoteId;
		}

		currentPlayer[SoftMoneyColumnName] = player.Money;
		currentPlayer[HardMoneyColumnName] = player.Diamonds;
		currentPlayer[FacebookIdColumnName] = player.FacebookId;

		string[] animals = new string[player.Animals.Count];
		for(int i = 0; i < player.Animals.Count; i++)
		{
			animals[i] = player.Animals[i].AnimalType;
		}
		currentPlayer[AnimalsColumnName] = animals;

		Debug.Log("Saving player data on Parse.com");
		// The continuation may run off the main thread, so only plain values are copied into
		// OnPlayerSaveFinishedData, and the events are raised later through Dispatcher.
		currentPlayer.SaveAsync().ContinueWith(t =>
		{
			// move callback execution to main thread
			var data = new OnPlayerSaveFinishedData();
			data.IsFaulted = t.IsFaulted;

			// After a first successful save this is the id the server assigned, which
			// SavedSuccessfull passes on to callers.
			data.Id = currentPlayer.ObjectId;

			if(t.Exception != null && t.Exception.InnerExceptions[0] != null)
			{
				// Only the first inner exception is kept. The as-cast leaves Exception null when
				// it is not a ParseException, and that case then counts as a plain failure.
				data.Exception = (t.Exception.InnerExceptions[0] as ParseException);
			}

			Dispatcher.Dispatch(OnPlayerSaveFinished, data);
		});
	}

	private void OnPlayerSaveFinished(object rawData)
	{
		var data = (rawData as OnPlayerSaveFinishedData);

		if(data.IsFaulted == false)
		{
			if(SavedSuccessfull != null)
			{
				SavedSuccessfull(this, data.Id);
			}
		}
		else
		{
			// A missing row is recognised either by the ObjectNotFound code or by code -1 with
			// "404" in the message; that case raises FailedNotFound, and anything else raises
			// Failed.
			if((data.Exception != null && data.Exception.Code == ParseException.ErrorCode.ObjectNotFound) || 
				(data.Exception != null && (int)data.Exception.Code == -1 && data.Exception.Message.Contains("404")))
			{
				// delete data flag
				if(FailedNotFound != null)
				{
					FailedNotFound(this);
				}
			}
			else
			{
				if(Failed != null)
				{
					Failed(this);
				}
			}
		}
	}

	private class OnPlayerSaveFinishedData
	{
		public bool IsFaulted { get; set; }
		public string Id { get; set; }
		public ParseException Exception { get; set; }
	}
}
