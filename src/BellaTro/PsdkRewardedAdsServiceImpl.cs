/*
 * Connects the PSDK rewarded-ads service to the RewardedAdsServiceImplementation contract. Each
 * query fetches the service from PSDKMgr again, and if it is null it logs an error and returns
 * false or does nothing. While the component is enabled, it listens for the PSDK close-with-result
 * event and passes the reward flag on through NotifyAdWatched, which RewardedAdsService is
 * subscribed to.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

namespace BellaTro
{
    public class PsdkRewardedAdsServiceImpl : RewardedAdsServiceImplementation
    {
        bool m_isPlaying = false;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the handler attached only while
        /// the component is active, so a disabled object receives no close results.
        /// </summary>
        void OnEnable()
        {
            PsdkRewardedAdsListnerService.Instance.adDidClosedWithResultEvent += OnRewardedVideoClosedWithResult;
        }

        void OnDisable()
        {
            PsdkRewardedAdsListnerService.Instance.adDidClosedWithResultEvent -= OnRewardedVideoClosedWithResult;
        }

        public override bool Initialize()
        {
            return true;
        }

        public override void ShowAd()
        {
            IPsdkRewardedAds rewardedAds = PSDKMgr.Instance.GetRewardedAdsService();

            if (rewardedAds == null)
            {
                Debug.LogError("RewardedAds service wasn't initialized !!");
                return;
            }

            // When no ad is ready, ShowAd does nothing and logs nothing, so callers that need
            // feedback should check IsAdReady first.
            if (rewardedAds.IsAdReady())
            {
                rewardedAds.ShowAd();
            }
        }

        public override bool IsAdReady()
        {
            IPsdkRewardedAds rewardedAds = PSDKMgr.Instance.GetRewardedAdsService();
            if (rewardedAds == null)
            {
                Debug.LogError("RewardedAds service wasn't initialized !!");
                return false;
            }

            return rewardedAds.IsAdReady();
        }

        public override bool IsAdPlaying()
        {
            IPsdkRewardedAds rewardedAds = PSDKMgr.Instance.GetRewardedAdsService();
            if (rewardedAds == null)
            {
                Debug.LogError("RewardedAds service wasn't initialized !!");
                return false;
            }

            return rewardedAds.IsAdPlaying();
        }

        /// <summary>
        /// Called by the PSDK listener when an ad closes; shouldReward is forwarded unchanged to
        /// the base class event.
        /// </summary>
        private void OnRewardedVideoClosedWithResult(bool shouldReward)
        {
            m_isPlaying = false;
            NotifyAdWatched(shouldReward);
        }
    }
}
