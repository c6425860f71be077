/*
 * Wraps one banner, one interstitial and one rewarded ad from the ad SDK, created from ids in
 * AppConfig. The no-ads flag is read from LocalData at construction and saved when changed; it
 * blocks and destroys the banner only, not the other formats. Interstitial and rewarded shows keep
 * their callbacks until the close event, which requests the next ad and then calls back. On a
 * rewarded close, the reward or skip callback is chosen by whether the earned-reward event fired.
 */
using System;
using AdNetwork;
using AlnoLor;
using AlnoLor.Utils;
using UnityEngine;

namespace MainGame
{
    /// <summary>
    /// 广告管理: banner, interstitial and rewarded ads, and the no-ads state kept across launches
    /// </summary>
    class ADManager
    {
        private const string REMOVE_ADS_KEY = "REMOVE_ADS_KEY";
        private static ADManager _instance;
        private BannerView _banner;
        private InterstitialAd _interstitial;
        private RewardedAd _rewardAd;
        private Action _onInterstitialClosed;
        private Action _onReward;
        private Action _onSkip;
        private bool _isRewarded;

        private ADManager()
        {
            isRemovedAds = LocalData.instance.GetBool(REMOVE_ADS_KEY, false);
            MobileAds.Initialize(AppConfig.appID);
        }

        public static ADManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ADManager();
                return _instance;
            }
        }

        public bool isRemovedAds { get; private set; }

        public bool isInterstitialAdsLoaded
        {
            get { return _interstitial != null && _interstitial.IsLoaded(); }
        }

        public bool isRewardAdsLoaded
        {
            get { return _rewardAd != null && _rewardAd.IsLoaded(); }
        }

        public void SetRemoveAds(bool isRemoved)
        {
            isRemovedAds = isRemoved;
            LocalData.instance.SaveBool(REMOVE_ADS_KEY, isRemoved);
            // SaveAll is called right after, so the flag is written together with the rest of the
            // local data.
            LocalData.instance.SaveAll();
            if (isRemoved && _banner != null)
            {
                _banner.Destroy();
                _banner = null;
            }
            // Listeners are notified on both turning no-ads on and off.
            LTEventCenter.SendNotify("NOADS_CHANGE");
        }

        public void LoadBanner()
        {
            // At most one banner exists, and none is created once no-ads is set.
            if (isRemovedAds || _banner != null)
                return;
            _banner = new BannerView(AppConfig.bannerID);
            _banner.LoadAd();
            _banner.ShowBanner();
        }

        public void LoadOtherAds()
        {
            _interstitial = new InterstitialAd(AppConfig.interstitialID);
            _interstitial.OnAdClosed += _HandleInterstitialClosed;
            _interstitial.LoadAd();

            _rewardAd = new RewardedAd(AppConfig.rewardID);
            _rewardAd.OnUserEarnedReward += () => { _isRewarded = true; };
            _rewardAd.OnAdClosed += _HandleRewardClosed;
            _rewardAd.LoadAd();
        }

        public void LoadAllUnloadAds()
        {
            // Before LoadOtherAds has run, this creates both ads; afterwards it only reloads
            // whichever is not ready.
            if (_interstitial == null || _rewardAd == null)
            {
                LoadOtherAds();
                return;
            }
            if (!_interstitial.IsLoaded())
                _interstitial.LoadAd();
            if (!_rewardAd.IsLoaded())
                _rewardAd.LoadAd();
        }

        public void ShowNormalAds(Action onClosed)
        {
            // When nothing is loaded the call returns without invoking onClosed.
            if (!isInterstitialAdsLoaded)
                return;
            _onInterstitialClosed = onClosed;
            _interstitial.Show();
        }

        public void ShowRewardAds(Action onReward, Action onSkip)
        {
            if (!isRewardAdsLoaded)
                return;
            _onReward = onReward;
            _onSkip = onSkip;
            // Cleared before each show so an earlier reward cannot count for this one.
            _isRewarded = false;
            _rewardAd.Show();
        }

        private void _HandleInterstitialClosed()
        {
            // The next ad is requested before the callback runs.
            _interstitial.LoadAd();
            var cb = _onInterstitialClosed;
            _onInterstitialClosed = null;
            if (cb != null)
                cb();
        }

        private void _HandleRewardClosed()
        {
            _rewardAd.LoadAd();
            // Example: if the earned event fired during this show, _isRewarded is true and
            // onReward runs; closing without it runs onSkip.
            var cb = _isRewarded ? _onReward : _onSkip;
            _onReward = null;
            _onSkip = null;
            if (cb != null)
                cb();
        }
    }
}
