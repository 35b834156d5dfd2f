using UnityEngine;

/// <summary>
/// This class is in charge of reporting the life cycle events of the application
/// (start, quit, pause and resume) to the analytics provider.
/// </summary>
public class ApplicationReentryTracker : MonoBehaviour {

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ApplicationReentryTracker Instance
	{
		get
		{
			return m_instance;
		}
	}
	
	/// <summary>
	/// The singleton instance.
	/// </summary>
	private static ApplicationReentryTracker m_instance = null;

	/// <summary>
	/// Realize the singleton.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		if(null != m_instance)
		{
			Destroy(gameObject);
			throw new UnityException("ApplicationReentryTracker.Awake() is called second time");
		}
		m_instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{

	}

	void OnEnable()
	{
		InitializationController.ApplicationInitialized += OnApplicationStart;
		BackButtonHandler.ApplicationQuits += OnApplicationQuit;
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PSDKMgr>.Instance.onResumeEvent += ReportAppReady;
	}

    void ReportAppReady(TabTale.Plugins.PSDK.AppLifeCycleResumeState obj)
    {        
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PSDKMgr>.Instance.AppIsReady();
    }
	
	void OnDisable()
	{
		InitializationController.ApplicationInitialized -= OnApplicationStart;
		BackButtonHandler.ApplicationQuits -= OnApplicationQuit;
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PSDKMgr>.Instance.onResumeEvent -= ReportAppReady;
	}

	void OnApplicationQuit()
	{
		int food = -1;
		if(null != Player.Instance && null != Player.Instance.Energy)
		{
			food = Player.Instance.Energy.Value;
		}

		OnApplicationLeave(food);
		
		//Track the analytic event
		AnalyticsProvider.TrackEvent(new ApplicationQuit(food));
        
		//Notify any outside listener that the application is about
		//to transition to a less active state
		ResourceEventsManager.NotifyApplicationLeave();
	}

	void OnApplicationStart()
	{
		AnalyticsProvider.TrackEvent(new ApplicationStart(Player.Instance.Energy.Value));
		OnApplicationEnter(Player.Instance.Energy.Value);
	}

	void OnApplicationLeave(int food)
	{
		AnalyticsProvider.TrackEvent(new ApplicationLeave(food));
	}
	
	void OnApplicationEnter(int food)
	{
		AnalyticsProvider.TrackEvent(new ApplicationEnter(food));
		
		if(NotificationsManager.HasEnteredFromNotification())
		{
			OnNotificationOpened(NotificationsManager.GetNotificationSource().ToString());
		}
	}

	void OnNotificationOpened(string notificationId)
	{
		Debug.Log("Opened from notification: " + notificationId);
		AnalyticsProvider.TrackEvent(new NotificationOpenedEvent(notificationId));
	}
	
	void OnApplicationPause(bool pauseStatus)
	{	
		Debug.Log("AplicationReentryTracker.OnApplicationPause(" + pauseStatus + ")");
		
		//Hold the event in until the native notifications have been placed
		if(pauseStatus)
		{
			ResourceEventsManager.NotifyApplicationLeave();
		}

		if(null == Player.Instance)
		{
			return;
		}
		
		if(null == Player.Instance.Energy)
		{
			return;
		}
		
		if(pauseStatus)
		{
			OnApplicationLeave(Player.Instance.Energy.Value);
		}
		else
		{
			OnApplicationEnter(Player.Instance.Energy.Value);
		}
	}
}
