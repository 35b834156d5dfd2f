// Stand-in for the publisher's PSDK plugin (TabTale.Plugins.PSDK; not available here): Setup succeeds and
// onPsdkReady follows on the next frame, then the session-start location loads. Nothing is drawn: a rewarded ad is
// ready while none plays, plays for AdSeconds of (unscaled) game time and ends watched; a location shows and closes on
// the next frame. Ads, locations and reports go to the log.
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
        private const float AdSeconds = 2f;
        private bool m_adPlaying;

        public LocationMgrStatus Show(string location)
        {
            Debug.Log("[PSDK] location " + location + " shown");
            PsdkLocationListnerService.Instance.RaiseShown(location);
            HostRuntime.Post(() =>
            {
                Debug.Log("[PSDK] location " + location + " closed");
                PsdkLocationListnerService.Instance.RaiseClosed(location);
            });
            return LocationMgrStatus.LOCP_OK;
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

        public bool IsAdReady() { return !m_adPlaying; }
        public bool IsAdPlaying() { return m_adPlaying; }

        public void ShowAd()
        {
            m_adPlaying = true;
            Debug.Log("[PSDK] rewarded ad playing");
            float end = Time.unscaledTime + AdSeconds;
            Action play = null;
            play = () =>
            {
                if (Time.unscaledTime < end)
                {
                    HostRuntime.Post(play);
                    return;
                }
                m_adPlaying = false;
                Debug.Log("[PSDK] rewarded ad watched to the end");
                PsdkRewardedAdsListnerService.Instance.RaiseClosed(true);
            };
            HostRuntime.Post(play);
        }

        public void Close() { Debug.Log("[PSDK] app shelf closed"); }
    }

    public class PSDKMgr : PsdkSingleton<PSDKMgr>
    {
        private readonly PsdkServices m_services = new PsdkServices();
        private readonly PsdkAppLifecycleManager m_lifecycle = new PsdkAppLifecycleManager();
        private bool m_setupDone;
        private const string SessionStartLocation = "sessionStart";

        public event Action<AppLifeCycleResumeState> onResumeEvent;

        public bool Setup(string configJson = null, string language = null)
        {
            if (!m_setupDone)
            {
                m_setupDone = true;
                HostRuntime.Post(PsdkStartupListnerService.Instance.RaisePsdkReady);
                HostRuntime.Post(() => PsdkLocationListnerService.Instance.RaiseLoaded(SessionStartLocation));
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

        internal void RaiseLoaded(string location)
        {
            Debug.Log("[PSDK] location " + location + " loaded");
            if (onLocationLoadedEvent != null)
                onLocationLoadedEvent(location);
        }

        internal void RaiseShown(string location)
        {
            if (onShownEvent != null)
                onShownEvent(location);
        }

        internal void RaiseClosed(string location)
        {
            if (onClosedEvent != null)
                onClosedEvent(location);
        }
    }

    public class PsdkRewardedAdsListnerService : PsdkSingleton<PsdkRewardedAdsListnerService>
    {
        public event Action<bool> adDidClosedWithResultEvent;

        internal void RaiseClosed(bool watched)
        {
            if (adDidClosedWithResultEvent != null)
                adDidClosedWithResultEvent(watched);
        }
    }

    public class PsdkAppShelfListnerService : PsdkSingleton<PsdkAppShelfListnerService>
    {
        public event Action<AudioClip> onPlaySoundEvent;
        public event Action onStartAnimationEndedEvent;
    }
}
