/*
 * Drives the game host with scripts of wait, click and screen commands, then checks the text dumps
 * of the screens with regular expressions: row titles, counts, timers and coin prices of the chest
 * list. Saved chests are written into the run's data folder before the run starts. A second Run on
 * the same GameRun, given a second argument such as 1.01 or 3.01, sees the same chests later on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using MainGame;
using Xunit;

/// <summary>
/// Jobs through the host: the chest list opened from the idle screen. Chests come only from
/// race fish caught in a run, so a test saves them first as the game does (ChestManager.STORE_KEY).
/// </summary>
public class ChestListTests
{
    /// <summary>
    /// START waits for the game to come up and dismisses the UI_Sign dialog. The second test skips
    /// this and finds too few coins for an unlock until it clicks btn_ok.
    /// </summary>
    const string START = "wait 3\nclick UI_Sign/*btn_ok\nwait 1\n";
    const string LIST = "click UI_Idle/btns/*btn_chest\nwait 1\n";
    const string ROW = "UI_ChestList/*list_chest/Viewport/Content/item(Clone)/";
    const string UNLOCK = "click " + ROW + "m_obj_unlock/btn_unlock\nwait 0.5\n";
    const string AD = "click " + ROW + "m_obj_unlocking/btn_watch_ad\nwait 0.5\n";

    /// <summary>
    /// Overwrites PlayerPrefs.json with a single key, so it must run before the first Run reads it.
    /// needTime is picked by the tier's numeric value, and 180, 480 and 720 match the 3H, 8H and
    /// 12H the list shows for its three tiers.
    /// </summary>
    static void _Save(GameRun game, params EChestType[] tiers)
    {
        var list = new List<ChestData>();
        foreach (var tier in tiers)
            list.Add(new ChestData { level = tier, isNew = true, openTime = -1, name = tier + " chest", needTime = new[] { 0, 180, 480, 720 }[(int)tier],
                rewardCoin = 50, rewardItems = new List<OddItem> { new OddItem { id = 202, number = 1, odd = 1 } } });
        var ms = new MemoryStream();
        new BinaryFormatter().Serialize(ms, list);
        Directory.CreateDirectory(game.dataDir);
        File.WriteAllText(Path.Combine(game.dataDir, "PlayerPrefs.json"), "{\"chest_key\":\"" + Convert.ToBase64String(ms.ToArray()) + "\"}");
    }

    /// <summary>
    /// Cuts the dump from Content to the next line starting with UI_ or ===, then splits on
    /// item(Clone). Element 0 is the text before the first row, so three rows give four elements
    /// and rows[1] is the first chest.
    /// </summary>
    static string[] _Rows(string screen)
    {
        return Regex.Split(Regex.Match(screen, "Content[\\s\\S]*?(?=\\nUI_|\\n===)").Value, "item\\(Clone\\)");
    }

    /// <summary>
    /// Gives an empty string when no text_coin is shown, and int.Parse would then throw.
    /// </summary>
    static string _Coin(string screen)
    {
        return Regex.Match(screen, "\\*text_coin \\[text=\"(\\d+)\"").Groups[1].Value;
    }

    [Fact]
    public void TheListShowsEachTierAndUnlockWithoutAChestSaysSo()
    {
        using (var game = new GameRun())
        {
            var s = GameRun.Screens(game.Run(START + LIST + "screen\n" + UNLOCK + "screen"));
            var rows = _Rows(s[0]);
            // With nothing saved, the list still shows all three tiers, each with a count of 0.
            Assert.Equal(4, rows.Length);
            Assert.Matches("REGULAR BOX[\\s\\S]*number \\[text=\"0\"\\][\\s\\S]*\"3H\"[\\s\\S]*unlock_coin \\[text=\"30\"\\]", rows[1]);
            Assert.Matches("DIAMOND BOX[\\s\\S]*number \\[text=\"0\"\\][\\s\\S]*\"8H\"[\\s\\S]*unlock_coin \\[text=\"80\"\\]", rows[2]);
            Assert.Matches("SUPER BOX[\\s\\S]*number \\[text=\"0\"\\][\\s\\S]*\"12H\"[\\s\\S]*unlock_coin \\[text=\"120\"\\]", rows[3]);
            Assert.Contains("*text_content [text=\"There is not enough treasure chest\"]", s[1]);
        }
    }

    [Fact]
    public void UnlockTakesTheCoinsAndTheRowCountsDown()
    {
        using (var game = new GameRun())
        {
            _Save(game, EChestType.NORMAL, EChestType.NORMAL, EChestType.MIDDLE);
            var s = GameRun.Screens(game.Run("wait 3\n" + LIST + UNLOCK + "screen\nclick UI_Sign/*btn_ok\nwait 1\n" + UNLOCK + "screen"));
            Assert.Contains("*text_content [text=\"NOT enough coin！\"]", s[0]);
            Assert.Contains("number [text=\"2\"]", _Rows(s[0])[1]);
            Assert.Contains("number [text=\"1\"]", _Rows(s[0])[2]);
            // After btn_ok the same unlock goes through, leaving 70 coins, and the first row's
            // count drops from 2 to 1.
            Assert.Equal("70", _Coin(s[1]));
            var row = _Rows(s[1])[1];
            Assert.Contains("number [text=\"1\"]", row);
            Assert.DoesNotContain("btn_unlock", row);
            // An unlocking row drops btn_unlock and shows a timer just under three hours, an ad
            // button and a fast-open price of 160.
            Assert.Matches("m_text_time \\[text=\"02:59:5\\d\"\\][\\s\\S]*btn_watch_ad[\\s\\S]*m_text_open_coin \\[text=\"160\"\\]", row);
            // 36 s past the hour: the server's Date counts whole seconds, so an exact hour may not have passed
            Assert.Matches("m_text_time \\[text=\"01:5\\d:\\d\\d\"\\]", _Rows(GameRun.Screens(game.Run("wait 3\n" + LIST + "screen", 1.01))[0])[1]);
        }
    }

    [Fact]
    public void AnAdSkipsThirtyMinutesOfAnUnlockingChest()
    {
        using (var game = new GameRun())
        {
            _Save(game, EChestType.NORMAL);
            var s = GameRun.Screens(game.Run(START + LIST + UNLOCK + AD + "screen"));
            Assert.Contains("*text_title [text=\"SUCCESS\"]", s[0]);
            Assert.Contains("*text_content [text=\"WATCH AD SKIPED 30 MINUTES\"]", s[0]);
            // One ad takes 30 minutes off the three-hour timer and lowers the fast-open price from
            // the 160 seen right after unlocking to 130.
            Assert.Matches("m_text_time \\[text=\"02:29:5\\d\"\\]", _Rows(s[0])[1]);
            Assert.Contains("m_text_open_coin [text=\"130\"]", _Rows(s[0])[1]);
        }
    }

    [Fact]
    public void FastOpenTakesTheCoinsAndAChestWhoseTimeIsUpOpensFromTheRow()
    {
        using (var game = new GameRun())
        {
            _Save(game, EChestType.NORMAL, EChestType.NORMAL);
            // This first run only starts the first chest unlocking; the later run at 3.01 finds
            // its timer at 00:00:00 with btn_open.
            game.Run(START + LIST + UNLOCK);
            // Opens and collects the finished chest, unlocks the second one, then plays five ads
            // before fast opening it.
            var later = "wait 3\n" + LIST + "screen\nclick " + ROW + "m_obj_open/btn_open\nwait 1\nscreen\n"
                + "click UI_OpenChest/*btn_open\nwait 3\nclick UI_OpenChest/*btn_collect\nwait 1\n"
                + UNLOCK + AD + AD + AD + AD + AD + "screen\nclick " + ROW + "m_obj_unlocking/btn_fast_open\nwait 1\nscreen";
            var s = GameRun.Screens(game.Run(later, 3.01));
            var row = _Rows(s[0])[1];
            Assert.Matches("m_text_time \\[text=\"00:00:00\"\\][\\s\\S]*btn_open", row);
            Assert.Contains("UI_OpenChest", s[1]);
            Assert.DoesNotContain("UI_OpenChest", s[2]);
            Assert.Contains("m_text_open_coin [text=\"30\"]", _Rows(s[2])[1]);
            // Fast open takes exactly the 30 coins the row showed.
            Assert.Equal(int.Parse(_Coin(s[2])) - 30, int.Parse(_Coin(s[3])));
            Assert.Contains("UI_OpenChest", s[3]);
        }
    }
}
