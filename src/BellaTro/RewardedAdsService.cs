/*
 * Acts as the scene-persistent singleton that game code calls to show rewarded ads. It delegates
 * every call to an implementation component assigned in the inspector and re-raises that
 * component's events. ShowAd records the requesting GameObject and fades the music out. Either
 * callback fades the music back in, and AdWatched pairs the full-watch flag with the recorded
 * invoker. The first instance to wake becomes Instance and hooks the implementation's events once.
 */
using System;
using UnityEngine;
using TabTale;

namespace BellaTro
{
    public class RewardedAdsService : MonoBehaviour
    {
        public event Action AdClosed;
        public event Action<AdPlayedParameters> AdWatched;
        public RewardedAdsServiceImplementation m_rewardedAdsServiceImplementation;
        static RewardedAdsService m_instance;
        /// <summary>
        /// Holds only the most recent ShowAd caller, so a second ShowAd before the first ad
        /// finishes makes AdWatched report the later invoker.
        /// </summary>
        private GameObject m_lastAdInvoker;
        public static RewardedAdsService Instance
        {
            get
            {
                return m_instance;
            }
        }

        public class AdPlayedParameters
        {
            public bool isFullyWatched;
            public GameObject invoker;

            public AdPlayedParameters(bool _isFullyWatched, GameObject _invoker)
            {
                isFullyWatched = _isFullyWatched;
                invoker = _invoker;
            }
        }

        /// <summary>
        /// Only the first instance registers itself and its events; later instances leave
        /// m_instance unchanged. Because RegisterEvents runs only here, an implementation assigned
        /// after Awake never gets its events hooked.
        /// </summary>
        void Awake()
        {
            if (m_instance == null)
            {
                m_instance = this;
                DontDestroyOnLoad(this);
                RegisterEvents();
            }
        }

        void Update()
        {
            // Pressing G raises AdWatched as fully watched without any ad, using the last invoker
            // (null if ShowAd was never called).
            if (Input.GetKeyDown(KeyCode.G))
            {
                HandleAdWatched(true);
            }
        }


        public void ShowAd(GameObject invoker)
        {
            if (!CheckIfImplExist())
            {
                return;
            }

            // The invoker is stored before the implementation shows the ad, so a callback raised
            // during that call already sees it.
            m_lastAdInvoker = invoker;
            AudioManager.Instance.FadeOutMusic();
            m_rewardedAdsServiceImplementation.ShowAd();
        }

        public bool IsAdReady()
        {
            if (!CheckIfImplExist())
            {
                return false;
            }

            return m_rewardedAdsServiceImplementation.IsAdReady();
        }

        public bool IsAdPlaying()
        {
            if (!CheckIfImplExist())
            {
                return false;
            }

            return m_rewardedAdsServiceImplementation.IsAdPlaying();
        }

        /// <summary>
        /// Every public entry point uses this check and returns early or false when no
        /// implementation is assigned, logging once per call.
        /// </summary>
        bool CheckIfImplExist()
        {
            if (m_rewardedAdsServiceImplementation == null)
            {
                Debug.Log("m_rewardedAdsServiceImplementation is null");
                return false;
            }
            return true;
        }

        void RegisterEvents()
        {
            if (!CheckIfImplExist())
            {
                return;
            }
            m_rewardedAdsServiceImplementation.AdClosed += HandleAdClosed;
            m_rewardedAdsServiceImplementation.AdWatched += HandleAdWatched;
        }

        void HandleAdClosed()
        {
            AudioManager.Instance.FadeInMusic();
            if (AdClosed != null)
            {
                AdClosed();
            }
        }

        /// <summary>
        /// Music fades back in even when AdWatched has no subscribers.
        /// </summary>
        void HandleAdWatched(bool fullyWatched)
        {
            AudioManager.Instance.FadeInMusic();
            if (AdWatched != null)
            {
                AdWatched(new RewardedAdsService.AdPlayedParameters(fullyWatched, m_lastAdInvoker));
            }
        }
    }
}
