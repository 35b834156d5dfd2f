/*
 * Defines the base contract for ad back ends. Subclasses answer readiness and playing queries and
 * show ads, then report outcomes through the protected Notify methods. Those methods raise the
 * events that RewardedAdsService subscribes to.
 */
using System;
using UnityEngine;

namespace BellaTro
{
    public abstract class RewardedAdsServiceImplementation : MonoBehaviour
    {
        public event Action AdClosed;
        public event Action<bool> AdWatched;

        public abstract bool Initialize();

        public abstract void ShowAd();

        public abstract bool IsAdReady();

        public abstract bool IsAdPlaying();

        protected void NotifyAdClosed()
        {
            if (AdClosed != null)
            {
                AdClosed();
            }
        }

        /// <summary>
        /// True means the ad earned its reward; with no subscribers the call does nothing.
        /// </summary>
        protected void NotifyAdWatched(bool shouldReward)
        {
            if (AdWatched != null)
            {
                AdWatched(shouldReward);
            }
        }
    }
}
