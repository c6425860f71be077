/*
 * Drives the built host through scripted input to the screen shown after a run crashes, then
 * checks each way on from it: letting the continue countdown lapse, reviving with a rewarded ad,
 * restarting, earning coins, and the rate and social links. Each test starts a fresh GameRun, so
 * saved scores and prefs begin empty. The test then parses the host's printed screens with regular
 * expressions and reads the PlayerPrefs.json the host leaves in its data folder.
 */
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Jobs through the host: the death screen's ways on after a crash.
/// </summary>
public class DeathTests
{
    /// <summary>
    /// Dismisses the two launch dialogs and presses and releases the idle background to start a
    /// run. It then waits with no further input, and the tests below find the death screen after
    /// that last wait.
    /// </summary>
    const string CRASH = "wait 3\nclick UI_Sign/*btn_ok\nwait 0.5\nclick UI_Guide/*btn_ok\nwait 0.5\n"
        + "down UI_Idle/*img_bg\nwait 0.3\nup\nwait 3\n";
    /// <summary>
    /// Goes one step past the crash: skipping the continue offer opens the results panel.
    /// </summary>
    const string RESULTS = CRASH + "click UI_Dead/*panel_continue/*btn_continue\nwait 0.5\n";

    /// <summary>
    /// Returns the quoted text after the first occurrence of node, so `*text_coin [text="107"`
    /// gives 107. A missing node gives an empty string, because a failed match's group value is
    /// empty.
    /// </summary>
    static string _Text(string screen, string node)
    {
        return Regex.Match(screen, Regex.Escape(node) + " \\[text=\"([^\"]*)\"").Groups[1].Value;
    }

    /// <summary>
    /// Reads the prefs the host saved in this game's data folder, so it only means something after
    /// Run has returned.
    /// </summary>
    static JObject _Prefs(GameRun game)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(game.dataDir, "PlayerPrefs.json")));
    }

    [Fact]
    public void WhenTheCountdownRunsOutTheResultsAddCoinsAndKeepTheBest()
    {
        using (var game = new GameRun())
        {
            // The first screen is taken right after the crash while the countdown runs. Six
            // seconds later the countdown has expired, and the second screen shows the results.
            var output = game.Run(CRASH + "screen\nwait 6\nscreen");
            var crash = GameRun.Screens(output)[0];
            var score = _Text(crash, "*continue_text_score");
            Assert.Contains("*progress_ad [slider=", crash);
            // With a fresh data folder this is the first score ever, so it is also the best.
            Assert.Equal(score, _Text(crash, "*continue_text_best"));

            var results = GameRun.Screens(output)[1];
            Assert.DoesNotContain("*panel_continue", results);
            Assert.Equal(score, _Text(results, "*text_score_t"));
            int tokens = int.Parse(_Text(results, "*text_integra"));
            // Expected coins are 100, plus the whole part of the score, plus a tenth of the tokens
            // with integer division. For example, score 2.4 and 57 tokens give 100 + 2 + 5 = 107.
            int coins = 100 + (int)float.Parse(score, System.Globalization.CultureInfo.InvariantCulture) + tokens / 10;
            Assert.Equal(coins.ToString(), _Text(results, "*text_coin"));
            Assert.Contains("*img_new_score", results);
            Assert.Contains("*img_empty [text=", results);
            // The reported and saved score is the shown score with its dot removed, so 2.4 becomes
            // 24.
            Assert.Contains("[GameService] score " + int.Parse(score.Replace(".", "")) + " reported", output);
            Assert.Equal((int)_Prefs(game)["SCORE_KEY"], int.Parse(score.Replace(".", "")));
        }
    }

    [Fact]
    public void ARewardedAdRevivesTheRunOnceWithItsScore()
    {
        using (var game = new GameRun())
        {
            // After the ad revives the run, one press and release swings once, and the
            // three-second wait lets the revived run crash again.
            var output = game.Run(CRASH + "screen\nclick UI_Dead/*panel_continue/*btn_ad\nwait 0.5\nscreen\n"
                + "down\nwait 0.3\nup\nwait 3\nscreen");
            var score = _Text(GameRun.Screens(output)[0], "*continue_text_score");
            Assert.Contains("Revice_succeed", output);
            Assert.Equal(score, _Text(GameRun.Screens(output)[1], "*text_score"));

            var second = GameRun.Screens(output)[2];
            // A second crash offers no continue panel, so the revive works only once per run.
            Assert.DoesNotContain("*panel_continue", second);
            var total = _Text(second, "*text_score_t");
            Assert.True(float.Parse(total) > float.Parse(score));
            Assert.Equal(1, (int)_Prefs(game)["RELIVE_COUNT"]);
            // The saved revive score is the final total, in the same dot-free form.
            Assert.Equal(int.Parse(total.Replace(".", "")), (int)_Prefs(game)["RELIVE_SCORE"]);
        }
    }

    [Fact]
    public void RestartShowsAnInterstitialOnlyAfterAMinuteThenTheIdleScreen()
    {
        using (var game = new GameRun())
        {
            // Restarts once right after the first results, waits a minute, plays a second run and
            // restarts again. Only the second restart comes after the minute has passed.
            var output = game.Run(RESULTS + "click UI_Dead/*panel_dead/*btn_restart\nwait 1\nscreen\nwait 60\n"
                + "down UI_Idle/*img_bg\nwait 0.3\nup\nwait 3\nclick UI_Dead/*panel_continue/*btn_continue\nwait 0.5\n"
                + "click UI_Dead/*panel_dead/*btn_restart\nwait 1\nscreen");
            Assert.Contains("UI_Idle", GameRun.Screens(output)[0]);
            Assert.Single(Regex.Matches(output, "show InterstitialAd"));
            // The interstitial must be shown before the idle music starts.
            Assert.Matches("show InterstitialAd[\\s\\S]*play bg_idle", output);
            var idle = GameRun.Screens(output)[1];
            Assert.Contains("*text_best", idle);
            Assert.DoesNotContain("UI_Dead", idle);
        }
    }

    [Fact]
    public void ARewardedAdGivesFiveCoins()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(RESULTS + "screen\nclick UI_Dead/*panel_dead/*btn_get_coin\nwait 0.5\nscreen");
            int before = int.Parse(_Text(GameRun.Screens(output)[0], "*text_coin"));
            // Comparing the screens before and after the click separates the five-coin reward from
            // the coins the run itself earned.
            Assert.Equal((before + 5).ToString(), _Text(GameRun.Screens(output)[1], "*text_coin"));
        }
    }

    [Fact]
    public void RateOpensTheStorePageAndFacebookTheStudioPage()
    {
        using (var game = new GameRun())
        {
            // The script has no waits between or after the two clicks, yet the output must already
            // hold both logged URLs.
            var output = game.Run(RESULTS + "click UI_Dead/*panel_dead/*btn_rate\nclick UI_Dead/*panel_dead/*btn_facebook");
            Assert.Contains("[OpenURL] market://details?id=", output);
            Assert.Contains("[OpenURL] https://www.facebook.com/", output);
        }
    }
}
