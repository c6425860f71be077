/*
 * Checks the services the host talks to by scripting the host and matching its toasts and logs:
 * store purchases and restore, social login, the leaderboard, launch statistics and analytics.
 * Other tests here run in the test process. One serves the statistics client from a local HTTP
 * listener, and one swaps in a fake social platform. PurchaseTests feeds a store holding an
 * already-bought product to the purchase helper.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using AlnoLor;
using MainGame;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Jobs through the host: purchases, restore, Facebook, leaderboard, statistics, analytics.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// Waits for launch, then dismisses the sign-in and guide dialogs.
    /// </summary>
    const string CLOSE_DIALOGS = "wait 3\nclick UI_Sign/*btn_ok\nwait 0.5\nclick UI_Guide/*btn_ok\nwait 0.5\n";

    [Fact]
    public void NoAdsAsksTheStoreWhichAnswersUnpaid()
    {
        using (var game = new GameRun())
        {
            // The first click, at 0.7 seconds, comes before the store is ready and only gives a
            // toast. Three seconds later the store is initialised, and the second click is
            // answered as unpaid, so the button stays.
            var output = game.Run("wait 0.7\nclick UI_Idle/*btn_noads\nwait 3\nclick UI_Idle/*btn_noads\nwait 0.5\nscreen");
            Assert.Matches("Toast\\]:unconnect iap server[\\s\\S]*initialised[\\s\\S]*purchase selnera_pull_jump_002 not paid", output);
            Assert.Contains("*btn_noads [button]", GameRun.Screens(output)[0]);
        }
    }

    [Fact]
    public void RestoreIsForIOSAndFacebookLoginAnswersInAToast()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(CLOSE_DIALOGS + "click UI_Idle/btns/*btn_set\nclick UI_Idle/btns/*set_panel/*btn_restore\nwait 0.5\n"
                + "click UI_Idle/btns/*set_panel/*btn_facebook\nwait 0.5");
            // Restore answers with the iOS-only toast here, and the login button's toast reports
            // success.
            Assert.Contains("[Toast]:only avaliable on ios", output);
            Assert.Contains("[Toast]:Login Success", output);
        }
    }

    [Fact]
    public void TheLeaderboardNeedsTheSignInAndKeepsTheBestScore()
    {
        using (var game = new GameRun())
        {
            // The first rank click comes before the game service connects. The later one, on the
            // results panel after a run, finds the reported score.
            var output = game.Run("wait 0.7\nclick UI_Idle/btns/*btn_rank\n" + CLOSE_DIALOGS
                + "click UI_Idle/btns/*btn_rank\ndown UI_Idle/*img_bg\nup\nwait 8\nclick UI_Dead/*panel_continue/*btn_continue\nwait 1\n"
                + "click UI_Dead/*panel_dead/*btn_rank");
            Assert.Matches("Toast\\]:unconnect game service[\\s\\S]*leaderboard YOUR_LEADERBOARD_ID empty", output);
            var score = Regex.Match(output, "score (\\d+) reported").Groups[1].Value;
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID best " + score, output);

            var next = game.Run("wait 3\nscreen");
            // The reported score is in tenths, so 24 shows as 2.4 on the next launch's idle
            // screen.
            var best = (int.Parse(score) / 10f).ToString("0.0");
            Assert.Contains("*text_best [text=\"" + best + "\"]", GameRun.Screens(next)[0]);
        }
    }

    [Fact]
    public void EachLaunchReportsToTheStatsServerAndEventsReachAnalytics()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(CLOSE_DIALOGS + "down UI_Idle/*img_bg\nup\nwait 8");
            // A second launch on the same data folder lets the log tell per-launch reports, seen
            // twice, apart from the visitor report, seen once.
            game.Run("wait 2");
            var log = game.serverLog;
            Assert.Equal(2, Regex.Matches(log, "report /deviceInfo/ \\{\"channelId\"").Count);
            Assert.Equal(2, Regex.Matches(log, "report /loginInfo/ \\{\"device\"").Count);
            Assert.Single(Regex.Matches(log, "report /visitorInfo/"));
            Assert.Matches("\\[Umeng\\] start[\\s\\S]*event Day_1_check_in[\\s\\S]*event Start[\\s\\S]*event Tour_time", output);
        }
    }

    [Fact]
    public void TheLaunchReportsReleaseTheirConnections()
    {
        // A local listener answers up to three requests with two bytes and records each client's
        // port. A single distinct port means every request that arrived came over one connection.
        var listener = new HttpListener();
        var port = GameRun.FreePort();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var clientPorts = new HashSet<int>();
        Task.Run(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                var context = listener.GetContext();
                clientPorts.Add(context.Request.RemoteEndPoint.Port);
                context.Response.Close(new byte[] { 1, 2 }, false);
            }
        });
        // The client reads the address while it is constructed, so the variable is cleared right
        // after.
        Environment.SetEnvironmentVariable("RGSDK_HOST_URL", "http://127.0.0.1:" + port);
        var sdk = new RGSDK("game", 1, "test");
        Environment.SetEnvironmentVariable("RGSDK_HOST_URL", null);
        // _MainFunc is private, so it is called through reflection.
        typeof(RGSDK).GetMethod("_MainFunc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sdk, null);
        listener.Stop();
        Assert.Single(clientPorts);
    }

    /// <summary>
    /// A social platform whose board holds one score, 120 at rank 1, and no score for the local
    /// user.
    /// </summary>
    class NoScoreYet : ISocialPlatform, ILeaderboard, IScore
    {
        public ILocalUser localUser { get { return null; } }
        public void ReportScore(long score, string board, Action<bool> callback) { }
        public ILeaderboard CreateLeaderboard() { return this; }
        public void ShowLeaderboardUI() { }
        public string id { get; set; }
        public IScore localUserScore { get { return null; } }
        public IScore[] scores { get { return new IScore[] { this }; } }
        public void LoadScores(Action<bool> callback) { callback(true); }
        public long value { get { return 120; } }
        public int rank { get { return 1; } }
    }

    [Fact]
    public void AGameCenterBoardWithoutTheirScoreStillGivesTheTopScore()
    {
        var active = Social.Active;
        Social.Active = new NoScoreYet();
        float[] loaded = null;
        try
        {
            // LoadScores calls back at once, so loaded is set before the finally block restores
            // the active platform.
            new GameCenterHelper().LoadSelfHighScore((self, top) => loaded = new[] { self, top });
        }
        finally
        {
            Social.Active = active;
        }
        // The missing own score becomes 0, and the top score is divided by ten: 120 gives 12.
        Assert.Equal(new[] { 0f, 12f }, loaded);
    }

}

[Collection("Engine")]
public class PurchaseTests
{
    /// <summary>
    /// A store controller whose product collection, built through a non-public constructor, holds
    /// only the given product. Purchasing does nothing, and no extension is given.
    /// </summary>
    class PaidStore : IStoreController, IExtensionProvider
    {
        public PaidStore(Product product)
        {
            products = (ProductCollection)Activator.CreateInstance(typeof(ProductCollection), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new[] { product } }, null);
        }
        public ProductCollection products { get; private set; }
        public void InitiatePurchase(Product product) { }
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }

    [Fact]
    public void AProductBoughtBeforeRemovesAdsAtLaunch()
    {
        // Product has no public constructor. Setting its private receipt makes the store report it
        // as already bought.
        var product = (Product)Activator.CreateInstance(typeof(Product), BindingFlags.NonPublic | BindingFlags.Instance, null,
            new object[] { new ProductDefinition("selnera_pull_jump_002", ProductType.NonConsumable) }, null);
        typeof(Product).GetField("_receipt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(product, "receipt");
        // The idle UI is loaded before the helper is initialised.
        AlnoLor.UI.UIManager.instance.Get<UI_Idle>().Load(null, true);
        var helper = new GameObject("GameServiceHelper").AddComponent<GameServiceHelper>();
        helper.Init();
        // The helper's private purchase helper is reached by reflection, so its store callback can
        // be invoked directly.
        var iap = (IAPHelper)typeof(GameServiceHelper).GetField("_iapHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper);
        Assert.False(ADManager.instance.isRemovedAds);
        var store = new PaidStore(product);
        iap.OnInitialized(store, store);
        Assert.True(ADManager.instance.isRemovedAds);
        // Ads are switched back on and the helper is destroyed, so later tests in the collection
        // start with ads.
        ADManager.instance.SetRemoveAds(false);
        UnityEngine.Object.DestroyImmediate(helper.gameObject);
    }
}
