/*
 * Forwards each game event's category and parameters to the publisher analytics service from
 * PSDKMgr. SetUserData must run first to fetch that service. Until it does, or if PSDKMgr.Instance
 * is null, TrackEvent drops events silently.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;

public class FlurryAnalyticsProvider :IAnalytics 
{
    //============================= Attributes =============================
    private IPsdkAnalytics m_analyticsService;

    //============================= Methods =============================

    public FlurryAnalyticsProvider()
    {

    }

    private void Awake()
    {
        // Keeps this provider alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public override void SetUserData(string deviceName, string deviceModel, string deviceType)
    {
        if (PSDKMgr.Instance != null)
        {
            m_analyticsService = PSDKMgr.Instance.GetAnalyticsService(true);
        }
    }

    public override void TrackEvent(BaseAnalyticsEvent analyticsEvent)
    {
        if (m_analyticsService != null)
        {
            m_analyticsService.LogEvent(analyticsEvent.Category, analyticsEvent.Parameters, false);
        }
    }
}
