/*
 * Checks launch, the daily sign-in reward, the tutorial dialog and the music switch by running
 * GameRun scripts and reading screen dumps and [Audio] lines. Each Run on the same GameRun is a
 * relaunch on the same saved data.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs through the host: launch, daily sign-in, tutorial dialog, music.
/// </summary>
public class StartTests
{
    const string SIGN_OK = "click UI_Sign/*btn_ok\nwait 1\nscreen";

    /// <summary>
    /// Slices one day's block, from its Day label to the next cloned item or the ok button. The
    /// tests expect obj_select only in the days already signed.
    /// </summary>
    static string _SignItem(string screen, int day)
    {
        return Regex.Match(screen, "text_day \\[text=\"Day" + day + "\"\\][\\s\\S]*?(?=item\\(Clone\\)|\\*btn_ok)").Value;
    }

    [Fact]
    public void LaunchShowsTheIdleScreenWithScoresAndCoins()
    {
        using (var game = new GameRun())
        {
            var output = game.Run("wait 3\nscreen");
            Assert.Contains("[Audio] play bg_idle", output);
            var screen = GameRun.Screens(output)[0];
            Assert.DoesNotContain("UI_Logo", screen);
            Assert.Contains("*text_best [text=\"0.0\"]", screen);
            Assert.Contains("*text_top [text=\"0.0\"]", screen);
            Assert.Contains("*text_coin [text=\"0\"]", screen);
        }
    }

    /// <summary>
    /// The second Run argument shifts the server clock by hours, and each 24-hour step is a new
    /// day. Coins trace 100 after day 1, 400 after day 2, and 1900 after day 5. With no sign-in
    /// shown on day 6, the five-day cycle is over.
    /// </summary>
    [Fact]
    public void DailySignInCountsDaysByTheServerClock()
    {
        using (var game = new GameRun())
        {
            // the server's clock at today's local noon, so that two launches at one offset fall on one day
            var noon = (DateTime.Today.AddHours(12) - DateTime.Now).TotalHours;
            var first = game.Run("wait 3\nscreen\n" + SIGN_OK, noon);
            Assert.Contains("obj_select", _SignItem(GameRun.Screens(first)[0], 1));
            Assert.DoesNotContain("obj_select", _SignItem(GameRun.Screens(first)[0], 2));
            var afterOk = GameRun.Screens(first)[1];
            Assert.Contains("*text_coin [text=\"100\"]", afterOk);
            Assert.DoesNotContain("UI_Sign", afterOk);
            Assert.Contains("UI_Guide", afterOk);

            // Same offset, same day: launching again shows no sign-in dialog.
            var sameDay = game.Run("wait 3\nscreen", noon);
            Assert.DoesNotContain("UI_Sign", GameRun.Screens(sameDay)[0]);

            var second = game.Run("wait 3\nscreen\n" + SIGN_OK, noon + 24);
            Assert.Contains("obj_select", _SignItem(GameRun.Screens(second)[0], 2));
            Assert.Contains("*text_coin [text=\"400\"]", GameRun.Screens(second)[1]);

            game.Run("wait 3\n" + SIGN_OK, noon + 48);
            game.Run("wait 3\n" + SIGN_OK, noon + 72);
            var fifth = game.Run("wait 3\n" + SIGN_OK, noon + 96);
            Assert.Contains("Day_5_check_in", fifth);
            Assert.Contains("*text_coin [text=\"1900\"]", GameRun.Screens(fifth)[0]);
            Assert.DoesNotContain("UI_Sign", GameRun.Screens(game.Run("wait 3\nscreen", noon + 120))[0]);
        }
    }

    [Fact]
    public void WithoutTheTimeServerNoSignDialogShowsAndTheTutorialCloses()
    {
        using (var game = new GameRun())
        {
            // Offset 0 with the time server off. The guide still appears, and its ok returns to
            // UI_Idle.
            var output = game.Run("wait 3\nscreen\nclick UI_Guide/*btn_ok\nwait 1\nscreen", 0, false);
            Assert.DoesNotContain("UI_Sign", GameRun.Screens(output)[0]);
            Assert.Contains("UI_Guide", GameRun.Screens(output)[0]);
            Assert.DoesNotContain("UI_Guide", GameRun.Screens(output)[1]);
            Assert.Contains("UI_Idle", GameRun.Screens(output)[1]);
        }
    }

    [Fact]
    public void MusicCanBeSwitchedOffAndTheChoiceIsKept()
    {
        using (var game = new GameRun())
        {
            // Turns music off, on and off again. The log must show play and stop twice, in that
            // order.
            var output = game.Run("wait 3\nclick UI_Idle/btns/*btn_set\nwait 0.5\nscreen\n"
                + "click UI_Idle/btns/*set_panel/*btn_music_off\nwait 0.5\n"
                + "click UI_Idle/btns/*set_panel/*btn_music_on\nwait 0.5\n"
                + "click UI_Idle/btns/*set_panel/*btn_music_off\nwait 0.5");
            Assert.Contains("*btn_music_off", GameRun.Screens(output)[0]);
            Assert.Matches("play bg_idle[\\s\\S]*stop bg_idle[\\s\\S]*play bg_idle[\\s\\S]*stop bg_idle", output);

            // Relaunch: music is not played, and the panel offers btn_music_on.
            var next = game.Run("wait 3\nclick UI_Idle/btns/*btn_set\nwait 0.5\nscreen");
            Assert.DoesNotContain("[Audio] play bg_idle", next);
            Assert.Contains("*btn_music_on", GameRun.Screens(next)[0]);
        }
    }
}
