// Stand-in for the mobile ad network SDK that ADManager calls: an ad loads at once and is watched to its end.
using System;
using UnityEngine;

namespace AdNetwork
{
    public static class MobileAds
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId)
        {
            isInitialized = true;
            Debug.Log("[Ads] init " + appId);
        }
    }

    public abstract class BaseAd
    {
        public readonly string adUnitId;
        public event Action OnAdClosed;

        protected BaseAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded() { return _isLoaded; }
        private bool _isLoaded;

        public void LoadAd()
        {
            _isLoaded = MobileAds.isInitialized;
        }

        public void Show()
        {
            if (!_isLoaded)
                return;
            _isLoaded = false;
            Debug.Log("[Ads] show " + GetType().Name + " " + adUnitId);
            _OnWatched();
            if (OnAdClosed != null)
                OnAdClosed();
        }

        protected virtual void _OnWatched() { }
    }

    public class BannerView : BaseAd
    {
        public BannerView(string adUnitId) : base(adUnitId) { }

        public void ShowBanner() { }

        public void Destroy() { }
    }

    public class InterstitialAd : BaseAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }

    public class RewardedAd : BaseAd
    {
        public event Action OnUserEarnedReward;
        public RewardedAd(string adUnitId) : base(adUnitId) { }

        protected override void _OnWatched()
        {
            if (OnUserEarnedReward != null)
                OnUserEarnedReward();
        }
    }
}
