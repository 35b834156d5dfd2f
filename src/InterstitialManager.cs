/*
 * Decides whether and when an interstitial ad is shown, using a per-player list of allowed
 * location names and a cooldown fetched from a cloud function. Awake sets up the location manager
 * service and subscribes to ad events. Start launches a coroutine that waits for the player's
 * remote id and then requests the configuration. That request's continuation fills the shared list
 * under a lock and sends analytics back through Dispatcher. ShowInterstitialAd checks the
 * tutorial, the allowlist, the cooldown, the service and the show status. Each refusal invokes the
 * caller's callback at once; a shown ad keeps the callback until the closed event fires it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Parse;

using TabTale.Plugins.PSDK;

public class InterstitialManager : MonoBehaviour
{
    /// <summary>
    /// The ad service is always asked for this one location; the name passed to ShowInterstitialAd
    /// is only checked against the allowlist and sent to analytics.
    /// </summary>
    static string LOCATION_NAME = "interstitial";

    private static InterstitialManager m_instance;
    private IPsdkLocationManagerService m_locationMgrService = null;
    /// <summary>
    /// Pending callback for the ad currently on screen; it is nulled after being invoked so it runs
    /// once.
    /// </summary>
    private EventHandler m_onInterstitialClosed;
    
    /// <summary>
    /// Written from the cloud call's continuation and read on the main thread, so every access
    /// locks this list.
    /// </summary>
    private List<string> m_interstitialLocations = new List<string>();
	
    /// <summary>
    /// Seconds from the cloud config, 0 until fetched; with 0 the cooldown coroutine finishes
    /// immediately and does not block the next ad.
    /// </summary>
    private float m_interstitialCooldown;
	private float m_timeSinceLastInterstitial;
	private bool m_interstitialCooledDown = true;

    public static InterstitialManager Instance
    {
        get
        {
            return m_instance;
        }
    }

	void Awake() 
	{
		// A duplicate destroys itself before subscribing, so no event handler is registered twice.
		if (m_instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		m_instance = this;
		DontDestroyOnLoad(gameObject);

        // If Setup fails the service stays null and every show request takes the error path below.
        if (PsdkSingleton<PSDKMgr>.Instance.Setup())
        {
            m_locationMgrService = PsdkSingleton<PSDKMgr>.Instance.GetLocationManagerService();
        }

        PsdkLocationListnerService listener = PsdkSingleton<PsdkLocationListnerService>.Instance;
        listener.onLocationLoadedEvent  += HandleOnLocationLoadedEvent;
        listener.onLocationFailedEvent  += HandleOnLocationFailedEvent;
        listener.onShownEvent           += HandleOnShownEvent;
        listener.onClosedEvent          += HandleOnClosedEvent;
        listener.onConfigurationLoadedEvent += HandleOnConfigurationLoadedEvent;
    }

    void Start()
    {
        StartCoroutine( FetchInterstitialLocations(30.0f) );
    }

    IEnumerator FetchInterstitialLocations(float timeout)
    {
        float waitTime = 1.0f;
        float timeWaited = 0.0f;
        // Polls once a second, so a 30 s timeout allows at most 30 waits.
        while(!Player.Instance.HasRemoteId && timeWaited < timeout)
        {
            Debug.Log("Waiting for remote id...");
            yield return new WaitForSeconds(waitTime);
            timeWaited += waitTime;
        }

        if(Player.Instance.HasRemoteId)
        {
            Debug.Log("Fetching interstitial locations...");
            string playerRemoteId = Player.Instance.RemoteId;

            ParseCloud.CallFunctionAsync<IDictionary>("FetchInterstitialConfiguration", new Dictionary<string,object>() { { "playerId", Player.Instance.RemoteId } } )
                .ContinueWith( t => {
                    try
                    {
                        // A faulted task, a missing key or a failed cast throws here and is
                        // handled by the catch below; entries that are not strings are skipped.
                        IDictionary localizationDictionary = t.Result;
                        IList locations = localizationDictionary["locations"] as IList;
                        double cooldown = (double)localizationDictionary["cooldown"];
                        lock (m_interstitialLocations)
                        {
                            m_interstitialCooldown = (float)cooldown;
                            
                            Debug.Log("Interstitial cooldown: " + m_interstitialCooldown);
                            
                            foreach (object locationValue in locations)
                            {
                                string locationName = locationValue as string;
                                if (locationName != null)
                                {
                                    Debug.Log("Location for interstitial: " + locationName);
                                    m_interstitialLocations.Add(locationName);
                                }
                            }
                        }
                        
                        Dispatcher.Dispatch(ReportInterstitialConfigurationSuccessful, null);
                    }
                    catch (Exception e)
                    {
                        Dispatcher.Dispatch(LogErrorThreadSafe, "Exception when calling FetchInterstitialLocations cloud method");
                        Dispatcher.Dispatch(LogErrorThreadSafe, e.ToString());
                        Dispatcher.Dispatch(ReportInterstitialConfigurationFailed, e.ToString());
                    }
                }); 
        }
        else
        {
            Debug.LogError("Waiting for player RemoteId timed out, could not fetch interstitial locations");
            // This branch still runs inside the coroutine on the main thread, so the failure is
            // reported directly.
            ReportInterstitialConfigurationFailed("Could not obtain RemoteId. Timeout " + timeout);
        }
    }

    void LogErrorThreadSafe(object log)
    {
        Debug.LogError((string)log);
    }
    
    void ReportInterstitialConfigurationFailed(object error)
    {
        AnalyticsProvider.TrackEvent(new InterstitialConfigurationFailed((string)error));
    }
    
    void ReportInterstitialConfigurationSuccessful(object args)
    {
        AnalyticsProvider.TrackEvent(new InterstitialConfigurationSuccessful());
    }

    void HandleOnConfigurationLoadedEvent()
    {
        Debug.Log("InterstitialManager: configuration loaded.");
    }

    void HandleOnClosedEvent(string location)
    {
        // Closed events for other locations are ignored.
        if (location != LOCATION_NAME)
            return;

        AudioManager.Instance.FadeInMusic();

        if (m_onInterstitialClosed != null) {
            m_onInterstitialClosed(this);
            m_onInterstitialClosed = null;
        }
    }

    void HandleOnShownEvent(string location)
    {

    }

    void HandleOnLocationFailedEvent(string location, string error)
    {
        // Null or empty errors are logged as unknown.
        if (string.IsNullOrEmpty (error)) {
            error = "unknown";
        }
        Debug.LogWarning("InterstitialManager: Location " + location + " failed to load. Error: " + error);
    }

    void HandleOnLocationLoadedEvent(string location)
    {
        Debug.Log("InterstitialManager: Location " + location + " loaded.");
    }

    private bool ShallDisplayInterstitial(string locationName)
    {
        lock (m_interstitialLocations)
        {
            return m_interstitialLocations.Contains(locationName);
        }
    }

    /// <summary>
    /// Callers can rely on the callback being invoked: at once on any refusal, or on the closed
    /// event when the ad is shown.
    /// </summary>
    public void ShowInterstitialAd(string locationName, EventHandler onInterstitialClosed = null)
    {
        if(!TutorialManager.Instance.WasRigidTutorialFinished())
        {
            if(onInterstitialClosed != null)
            {
                onInterstitialClosed(this);
            }
            return;
        }

        if (!ShallDisplayInterstitial (locationName)) {
            if(onInterstitialClosed != null)
            {
                onInterstitialClosed(this);
            }
            return;
        }
        
        if (!m_interstitialCooledDown)
        {
            Debug.Log("Interstitial requested but still waiting for interstitial to cooldown...");
            AnalyticsProvider.TrackEvent(new InterstitialRequestBeforeCooldown(m_timeSinceLastInterstitial));
            
            if(onInterstitialClosed != null)
            {
                onInterstitialClosed(this);
            }
            return;
        }
        
        // Stored before the service checks so that their error paths can invoke and clear it.
        m_onInterstitialClosed = onInterstitialClosed;
        
        if (m_locationMgrService == null) {
            Debug.LogError("Location Manager Service needs to be initialized before interstitial ads could be shown");
            if(m_onInterstitialClosed != null)
            {
                m_onInterstitialClosed(this);
                m_onInterstitialClosed = null;
            }
            return;
        }
        
        LocationMgrStatus status = m_locationMgrService.Show( LOCATION_NAME );
        if (status != LocationMgrStatus.LOCP_OK) {
            Debug.LogError("" + LOCATION_NAME + " location not configured or not ready yet.");
            if (m_onInterstitialClosed != null) {
                m_onInterstitialClosed(this);
                m_onInterstitialClosed = null;
            }
            return;
        }
        
        // The cooldown starts when the ad is shown, not when it closes.
        AudioManager.Instance.FadeOutMusic();
        StartCoroutine(InterstitialCooldown());
        
        AnalyticsProvider.TrackEvent(new InterstitialShown(locationName));
    }
    
    /// <summary>
    /// Accumulates Time.deltaTime, so the cooldown runs in scaled game time; with a 60 s setting it
    /// lasts about 60 scaled seconds.
    /// </summary>
    public IEnumerator InterstitialCooldown()
    {
        m_interstitialCooledDown = false;
        m_timeSinceLastInterstitial = 0.0f;
        while(m_timeSinceLastInterstitial < m_interstitialCooldown)
        {
            yield return null;
            m_timeSinceLastInterstitial += Time.deltaTime;
        }
        m_interstitialCooledDown = true;
    }
}
