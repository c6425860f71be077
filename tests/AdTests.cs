/*
 * Checks the ad manager across simulated launches. Each test clears its private singleton by
 * reflection, so the next instance behaves like a fresh start. It then reads private fields and
 * the idle screen's buttons to see what the manager did.
 */
using System.Reflection;
using AlnoLor.UI;
using MainGame;
using Xunit;

[Collection("Engine")]
public class AdTests
{
    static ADManager NewLaunch()
    {
        // Clearing _instance makes ADManager.instance build a new manager, yet the no-ads choice
        // still comes back afterwards, so that choice is kept outside the instance.
        typeof(ADManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return ADManager.instance;
    }

    static object Banner(ADManager ads)
    {
        return typeof(ADManager).GetField("_banner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
    }

    [Fact]
    public void NoAdsDropsTheBannerTellsTheIdleScreenAndOutlivesTheLaunch()
    {
        var idle = UIManager.instance.Get<UI_Idle>();
        // The idle screen is loaded first so the test can watch its btn_noads hide and reappear as
        // the flag changes.
        idle.Load(null, true);
        var ads = NewLaunch();
        Assert.False(ads.isRemovedAds);
        ads.LoadBanner();
        Assert.NotNull(Banner(ads));
        Assert.True(idle.btn_noads.gameObject.activeSelf);

        ads.SetRemoveAds(true);
        Assert.True(ads.isRemovedAds);
        Assert.Null(Banner(ads));
        Assert.False(idle.btn_noads.gameObject.activeSelf);

        ads = NewLaunch();
        Assert.True(ads.isRemovedAds);
        ads.LoadBanner();
        Assert.Null(Banner(ads));

        // Turning no-ads off again brings the button back and makes the next launch show ads, so
        // later tests start with ads.
        ads.SetRemoveAds(false);
        Assert.True(idle.btn_noads.gameObject.activeSelf);
        Assert.False(NewLaunch().isRemovedAds);
    }

    [Fact]
    public void WatchedAdsCallBackAndLoadAgain()
    {
        var ads = NewLaunch();
        int rewards = 0, closed = 0;
        ads.ShowRewardAds(() => rewards++, null);
        ads.ShowNormalAds(() => closed++);
        // Nothing is loaded before LoadOtherAds, so neither callback runs.
        Assert.Equal((0, 0), (rewards, closed));

        ads.LoadOtherAds();
        Assert.True(ads.isRewardAdsLoaded && ads.isInterstitialAdsLoaded);
        ads.ShowRewardAds(() => rewards++, null);
        Assert.Equal(1, rewards);
        Assert.True(ads.isRewardAdsLoaded);
        ads.ShowRewardAds(() => rewards++, null);
        Assert.Equal(2, rewards);

        ads.ShowNormalAds(() => closed++);
        Assert.Equal(1, closed);
        Assert.True(ads.isInterstitialAdsLoaded);
    }
}
