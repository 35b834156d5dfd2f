// Stand-in for the publisher's PSDK plugin (TabTale.Plugins.PSDK; not available here): Setup succeeds and
// onPsdkReady follows on the next frame; no ad or location is ever ready; reports go to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkSingleton<T> where T : new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new T();
                return s_instance;
            }
        }
    }

    public enum LocationMgrStatus { LOCP_OK, LOCP_NOT_READY }

    public enum AppLifeCycleResumeState { ResumeFromBackground }

    public interface IPsdkLocationManagerService { LocationMgrStatus Show(string location); }
    public interface IPsdkAppsFlyer { void ReportPurchase(string price, string currency); }
    public interface IPsdkAnalytics { void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed); }
    public interface IPsdkRewardedAds { bool IsAdReady(); void ShowAd(); bool IsAdPlaying(); }
    public interface IPsdkAppShelf { void Close(); }

    public class PsdkAppLifecycleManager
    {
        public void SetConfigParams(long sessionTimeout, long restartTimeout)
        {
            Debug.Log("[PSDK] SetConfigParams " + sessionTimeout + ", " + restartTimeout);
        }
    }

    internal class PsdkServices : IPsdkLocationManagerService, IPsdkAppsFlyer, IPsdkAnalytics, IPsdkRewardedAds, IPsdkAppShelf
    {
        public LocationMgrStatus Show(string location)
        {
            Debug.Log("[PSDK] location " + location + " not ready");
            return LocationMgrStatus.LOCP_NOT_READY;
        }

        public void ReportPurchase(string price, string currency)
        {
            Debug.Log("[AppsFlyer] purchase " + price + " " + currency);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
        {
            string text = "";
            if (parameters != null)
                foreach (KeyValuePair<string, string> pair in parameters)
                    text += " " + pair.Key + "=" + pair.Value;
            Debug.Log("[PSDK analytics] " + eventName + text);
        }

        public bool IsAdReady() { return false; }
        public void ShowAd() { Debug.Log("[PSDK] no rewarded ad to show"); }
        public bool IsAdPlaying() { return false; }
        public void Close() { Debug.Log("[PSDK] app shelf closed"); }
    }

    public class PSDKMgr : PsdkSingleton<PSDKMgr>
    {
        private readonly PsdkServices m_services = new PsdkServices();
        private readonly PsdkAppLifecycleManager m_lifecycle = new PsdkAppLifecycleManager();
        private bool m_setupDone;

        public event Action<AppLifeCycleResumeState> onResumeEvent;

        public bool Setup(string configJson = null, string language = null)
        {
            if (!m_setupDone)
            {
                m_setupDone = true;
                HostRuntime.Post(PsdkStartupListnerService.Instance.RaisePsdkReady);
            }
            return true;
        }

        public PsdkAppLifecycleManager GetAppLifecycleManager() { return m_lifecycle; }
        public IPsdkLocationManagerService GetLocationManagerService() { return m_services; }
        public IPsdkAppsFlyer GetAppsFlyerService() { return m_services; }
        public IPsdkAnalytics GetAnalyticsService(bool flurry) { return m_services; }
        public IPsdkRewardedAds GetRewardedAdsService() { return m_services; }
        public IPsdkAppShelf GetAppShelf() { return m_services; }
        public bool OnBackPressed() { return false; }
        public void AppIsReady() { Debug.Log("[PSDK] AppIsReady"); }
    }

    public class PsdkStartupListnerService : PsdkSingleton<PsdkStartupListnerService>
    {
        public event Action onPsdkReady;

        internal void RaisePsdkReady()
        {
            if (onPsdkReady != null)
                onPsdkReady();
        }
    }

    public class PsdkLocationListnerService : PsdkSingleton<PsdkLocationListnerService>
    {
        public event Action<string> onLocationLoadedEvent;
        public event Action<string, string> onLocationFailedEvent;
        public event Action<string> onShownEvent;
        public event Action<string> onClosedEvent;
        public event Action onConfigurationLoadedEvent;
    }

    public class PsdkRewardedAdsListnerService : PsdkSingleton<PsdkRewardedAdsListnerService>
    {
        public event Action<bool> adDidClosedWithResultEvent;
    }

    public class PsdkAppShelfListnerService : PsdkSingleton<PsdkAppShelfListnerService>
    {
        public event Action<AudioClip> onPlaySoundEvent;
        public event Action onStartAnimationEndedEvent;
    }
}
