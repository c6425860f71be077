/*
 * Drives the game through scripted GameRun sessions and checks the screen dumps and the [Audio]
 * and [Ads] lines in the output. A script is a string of click, down/up, wait and screen commands.
 * The constants below are joined into these scripts: START clears the launch dialogs, SHOP and
 * BACK enter and leave the shop, CRASH reaches the death panel, and AD watches one ad. _Prefs
 * merges values into PlayerPrefs.json before a Run. Several tests call Run more than once on one
 * GameRun to see what the next launch keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using MainGame;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Jobs through the host: the shop's skins, mounts and chests. Stats, fragments and chests
/// (which come from runs) are written to the saved data first, under the game's own keys.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Follows every click, so the UI gets half a second to react. Its leading newline keeps each
    /// joined command on its own line.
    /// </summary>
    const string W = "\nwait 0.5\n";
    /// <summary>
    /// The three-second wait lets launch finish before the sign-in and guide dialogs are dismissed.
    /// Later Runs on the same game start with a plain "wait 3" and go straight to the shop.
    /// </summary>
    const string START = "wait 3\nclick UI_Sign/*btn_ok" + W + "click UI_Guide/*btn_ok" + W;
    const string SHOP = "click UI_Idle/btns/*btn_shop" + W;
    const string BACK = "click UI_Shop/*btn_back" + W;
    const string CRASH = "down UI_Idle/*img_bg\nwait 0.3\nup\nwait 3\nclick UI_Dead/*panel_continue/*btn_continue" + W;
    /// <summary>
    /// Prefix of the cloned list row. item0, item1 and item2 after it address the first three
    /// entries of whichever tab is shown.
    /// </summary>
    const string ROW = "itemList0(Clone)/";
    /// <summary>
    /// Opens the ad offer on the third listed item and confirms it. In the ad test, three of these
    /// unlock that skin.
    /// </summary>
    const string AD = "click itemList0(Clone)/item2/ad" + W + "click UI_WatchAD/*img_bg/*btn_buy" + W;

    static string C(string path)
    {
        return "click " + path + W;
    }

    /// <summary>
    /// Cuts one item's block out of a screen dump. It runs lazily from "image=icon" up to the next
    /// item, item list, top-level UI_ line or === separator, so an assertion can't match a
    /// neighbour's text. An icon that isn't on screen gives an empty string: Contains then fails
    /// and DoesNotContain passes.
    /// </summary>
    static string _Item(string screen, string icon)
    {
        return Regex.Match(screen, "image=" + icon + "\\][\\s\\S]*?(?=\\n *item\\d|\\n *itemList|\\nUI_|\\n===)").Value;
    }

    /// <summary>
    /// Pairs alternate a string key and its value, so the count must be even. Keys already in the
    /// file are kept, and a repeated key takes the later value.
    /// </summary>
    static void _Prefs(GameRun game, params object[] pairs)
    {
        var path = Path.Combine(game.dataDir, "PlayerPrefs.json");
        // CreateDirectory does nothing when the directory already exists, so it can run before
        // every write.
        Directory.CreateDirectory(game.dataDir);
        var prefs = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            var v = pairs[i + 1];
            // Ints and strings are stored as JSON values. Anything else, such as ShopSaveData and
            // the RideData and ChestData lists below, is written with BinaryFormatter and stored
            // as a Base64 string.
            if (!(v is int) && !(v is string))
            {
                var ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, v);
                v = Convert.ToBase64String(ms.ToArray());
            }
            prefs[(string)pairs[i]] = JToken.FromObject(v);
        }
        File.WriteAllText(path, prefs.ToString());
    }

    /// <summary>
    /// Builds a chest that rewards 50 coins and item 202 at odd 1. Item 202 shows as ride_02 in the
    /// open dialog. needTime reads as minutes: 180 is listed as "3H" and, once started, counts down
    /// from 02:59:5x.
    /// </summary>
    static ChestData _Chest(EChestType level, long needTime)
    {
        return new ChestData { level = level, openTime = -1, name = level + " CHEST", needTime = needTime, rewardCoin = 50,
            rewardItems = new List<OddItem> { new OddItem { id = 202, number = 1, odd = 1 } } };
    }

    /// <summary>
    /// Screens in order: skin tab on entry, mount tab, chest tab, idle after BACK, shop opened from
    /// the death panel, death panel after BACK. The active tab's button is disabled, and the skin
    /// tab is active on entry. BACK returns to whichever screen opened the shop.
    /// </summary>
    [Fact]
    public void TheShopOpensFromIdleAndDeathAndBackReturnsThereWithTheNewSkin()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(START + SHOP + "screen\n" + C("UI_Shop/*btn_ride") + "screen\n" + C("UI_Shop/*btn_chest") + "screen\n"
                + C("UI_Shop/*btn_charactor") + AD + AD + AD + BACK + "screen\n" + CRASH + C("UI_Dead/*panel_dead/*btn_shop") + "screen\n" + BACK + "screen");
            var s = GameRun.Screens(output);
            Assert.Contains("*btn_charactor [button(disabled)]", s[0]);
            Assert.Contains("SELECTED", _Item(s[0], "player_01"));
            Assert.Contains("*btn_ride [button(disabled)]", s[1]);
            Assert.Contains("FRAGMENTS", _Item(s[1], "ride_03"));
            Assert.Contains("*text_empty", s[2]);
            Assert.Contains("UI_Idle", s[3]);
            Assert.DoesNotContain("UI_Shop", s[3]);
            Assert.Contains("[Audio] one shot dead_b", output);
            Assert.Contains("UI_Shop", s[4]);
            Assert.DoesNotContain("UI_Dead", s[4]);
            Assert.Contains("*panel_dead", s[5]);
            Assert.DoesNotContain("UI_Shop", s[5]);
        }
    }

    /// <summary>
    /// The 500 seeded coins match player_02's price, so the first click on item1 opens the buy
    /// dialog and the click after buying selects it. The second Run relaunches and shows that the
    /// choice was saved.
    /// </summary>
    [Fact]
    public void AnUnlockedSkinCanBeSelectedAndStaysSelected()
    {
        using (var game = new GameRun())
        {
            _Prefs(game, "COIN_KEY", 500);
            var s = GameRun.Screens(game.Run(START + SHOP + C(ROW + "item1") + C("UI_BuyItem/*img_bg/*btn_buy") + C(ROW + "item1") + "screen"));
            Assert.Contains("SELECTED", _Item(s[0], "player_02"));
            Assert.DoesNotContain("SELECTED", _Item(s[0], "player_01"));
            // Selecting item0 moves SELECTED back to player_01 and off player_02.
            s = GameRun.Screens(game.Run("wait 3\n" + SHOP + "screen\n" + C(ROW + "item0") + "screen"));
            Assert.Contains("SELECTED", _Item(s[0], "player_02"));
            Assert.Contains("SELECTED", _Item(s[1], "player_01"));
            Assert.DoesNotContain("SELECTED", _Item(s[1], "player_02"));
        }
    }

    [Fact]
    public void ASavedSkinNoLongerListedFallsBackToTheFirstAndKeepsTheUnlocks()
    {
        using (var game = new GameRun())
        {
            // selectRoldID 199 names no listed skin. The chained assignment marks both 101 and 102
            // USED.
            var saved = new ShopSaveData { selectRoldID = 199 };
            saved.saveData[101] = saved.saveData[102] = (int)EShopItemSaveState.USED;
            _Prefs(game, ShopSaveData.STORE_KEY, saved);
            game.Run("wait 3");
            var s = GameRun.Screens(game.Run(START + SHOP + "screen"));
            Assert.Contains("SELECTED", _Item(s[0], "player_01"));
            Assert.DoesNotContain("LOCKED", _Item(s[0], "player_02"));
        }
    }

    /// <summary>
    /// With no seeded coins, the 100 from the first sign-in gives 100/500, and the dialog offers
    /// only btn_ok. After more coins are seeded, the purchase is made from the death panel's shop.
    /// A relaunch then checks the balance and the unlock.
    /// </summary>
    [Fact]
    public void ACoinSkinIsBoughtOnlyWithEnoughCoins()
    {
        using (var game = new GameRun())
        {
            var s = GameRun.Screens(game.Run(START + SHOP + "screen\n" + C(ROW + "item1") + "screen"));
            Assert.Matches("coin \\[image=icon_jinbi\\]\\s*desc \\[text=\" 500\"\\]", _Item(s[0], "player_02"));
            Assert.Contains("*text_progress [text=\"100/500\"]", s[1]);
            Assert.Contains("*btn_ok", s[1]);
            Assert.DoesNotContain("*btn_buy", s[1]);
            // Merged between Runs, so the next launch starts with 600 coins.
            _Prefs(game, "COIN_KEY", 600);
            var output = game.Run("wait 3\n" + CRASH + C("UI_Dead/*panel_dead/*btn_shop") + C(ROW + "item1") + "screen\n"
                + C("UI_BuyItem/*img_bg/*btn_buy") + "screen\n" + BACK + C("UI_Dead/*panel_dead/*btn_restart"));
            s = GameRun.Screens(output);
            // Reads the balance shown in the dialog rather than assuming 600, and requires at
            // least that. For example, 640 shows 640/500 and must become 140 after the purchase.
            var coins = int.Parse(Regex.Match(s[0], "\\*text_progress \\[text=\"(\\d+)/500\"\\]").Groups[1].Value);
            Assert.True(coins >= 600);
            Assert.Contains("*btn_buy [button]", s[0]);
            Assert.Contains("[Audio] one shot buy_coin", output);
            Assert.DoesNotContain("UI_BuyItem", s[1]);
            Assert.Contains("*text_coin [text=\"" + (coins - 500) + "\"]", s[1]);
            Assert.DoesNotContain("LOCKED", _Item(s[1], "player_02"));
            // Once bought, the item no longer shows its 500 price.
            Assert.DoesNotContain("500", _Item(s[1], "player_02"));
            s = GameRun.Screens(game.Run("wait 3\n" + SHOP + "screen"));
            Assert.Contains("*text_coin [text=\"" + (coins - 500) + "\"]", s[0]);
            Assert.DoesNotContain("LOCKED", _Item(s[0], "player_02"));
        }
    }

    /// <summary>
    /// The first ad click opens UI_WatchAD, and each confirm shows one rewarded ad. The count reads
    /// 1/3 after the first. After the third, player_10 is unlocked and selected, and player_01 is
    /// no longer selected.
    /// </summary>
    [Fact]
    public void EachWatchedAdCountsAndTheLastUnlocksAndSelectsTheSkin()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(START + SHOP + C(ROW + "item2/ad") + "screen\n" + C("UI_WatchAD/*img_bg/*btn_buy") + "screen\n" + AD + AD + "screen");
            var s = GameRun.Screens(output);
            Assert.Contains("UI_WatchAD", s[0]);
            Assert.Contains("desc [text=\"1/3\"]", _Item(s[1], "player_10"));
            Assert.Equal(3, Regex.Matches(output, "\\[Ads\\] show RewardedAd").Count);
            Assert.DoesNotContain("LOCKED", _Item(s[2], "player_10"));
            Assert.Contains("SELECTED", _Item(s[2], "player_10"));
            Assert.DoesNotContain("SELECTED", _Item(s[2], "player_01"));
        }
    }

    [Fact]
    public void AchievementSkinsShowProgressAndUnlockOnLaunchAndOnReturnToIdle()
    {
        using (var game = new GameRun())
        {
            // Four skins are marked USED, so the collect-skins progress reads 4/5.
            var played = new ShopSaveData { selectRoldID = 101 };
            foreach (var id in new[] { 101, 102, 106, 110 })
                played.saveData[id] = (int)EShopItemSaveState.USED;
            // SCORE_KEY 500 and a SAVE_OPEN_TIME one day back, stored as a ticks string, produce
            // the two launch notices. GAME_COUNT_KEY 9 leaves the runs goal at 9/10.
            _Prefs(game, "SCORE_KEY", 500, "GAME_COUNT_KEY", 9, "SAVE_OPEN_TIME", DateTime.Now.AddDays(-1).Ticks.ToString(), ShopSaveData.STORE_KEY, played);
            const string OK = "click UI_Notice/*img_bg/*btn_ok" + W;
            const string LOCK_OK = "click UI_AcheiveUnlock/*img_bg/*btn_ok" + W;
            // s[0] and s[1] are the launch notices, s[2] the skin tab, and s[3] and s[4] the lock
            // details of item0 and item1. After one run through CRASH and restart, s[5] and s[6]
            // show that the runs and collect-skins achievements unlocked.
            var s = GameRun.Screens(game.Run("wait 3\nscreen\n" + OK + "screen\n" + OK + START + SHOP + "screen\n" + C(ROW + "item0/lock") + "screen\n"
                + LOCK_OK + C(ROW + "item1/lock") + "screen\n" + LOCK_OK + C(ROW + "item2") + BACK + CRASH + C("UI_Dead/*panel_dead/*btn_restart") + "screen\n" + OK + "screen"));
            Assert.Matches("UI_Notice[\\s\\S]*SKIN UNLOCKED[\\s\\S]*Score 50 in one run", s[0]);
            Assert.Contains("*img_node", s[0]);
            Assert.Matches("UI_Notice[\\s\\S]*SKIN UNLOCKED[\\s\\S]*Play 2 days in a row", s[1]);
            Assert.Contains("red", _Item(s[2], "player_03"));
            Assert.DoesNotContain("LOCKED", _Item(s[2], "player_05"));
            Assert.Contains("LOCKED", _Item(s[2], "player_04"));
            Assert.Contains("*text_content [text=\"Play 10 runs\"]", s[3]);
            Assert.Contains("*text_progress [text=\"9/10\"]", s[3]);
            Assert.Contains("*text_progress [text=\"4/5\"]", s[4]);
            Assert.Matches("UI_Notice[\\s\\S]*SKIN UNLOCKED[\\s\\S]*Play 10 runs", s[5]);
            Assert.Matches("UI_Notice[\\s\\S]*SKIN UNLOCKED[\\s\\S]*Collect 5 skins", s[6]);
        }
    }

    [Fact]
    public void AMountInFragmentsMergesWhenCompleteAndCanBeSelected()
    {
        using (var game = new GameRun())
        {
            // 201 is complete, 202 has all 5 of its 5 fragments, and 203 has 3 of 10. The tests
            // find them at item0, item1 and item2 of the mount tab.
            _Prefs(game, "RIDE_DATA_KEY", new List<RideData> { new RideData { id = 201, currentCount = 1, maxRequireCount = 1 },
                new RideData { id = 202, currentCount = 5, maxRequireCount = 5, rideType = ERideState.FRAGMENT },
                new RideData { id = 203, currentCount = 3, maxRequireCount = 10, rideType = ERideState.FRAGMENT } });
            // item2 shows 3/10 and has no merge button, so its dialog is closed with ok. item1 at
            // 5/5 offers btn_megre. Merging plays merge_ride, shows ride_02 in UI_MergeRide, and
            // leaves a full mount that can be selected.
            var output = game.Run(START + SHOP + C("UI_Shop/*btn_ride") + C(ROW + "item2") + "screen\n" + C("UI_MergeItem/*img_bg/*btn_ok") + C(ROW + "item1")
                + "screen\n" + C("UI_MergeItem/*img_bg/*btn_megre") + "screen\n" + C("UI_MergeRide/*btn_ok") + C(ROW + "item1") + "screen");
            var s = GameRun.Screens(output);
            Assert.Contains("*text_progress [text=\"3/10\"]", s[0]);
            Assert.DoesNotContain("*btn_megre", s[0]);
            Assert.Contains("*text_progress [text=\"5/5\"]", s[1]);
            Assert.Contains("*btn_megre [button]", s[1]);
            Assert.Contains("[Audio] one shot merge_ride", output);
            Assert.Matches("UI_MergeRide[\\s\\S]*\\*img_icon[^\\n]*\\n *ride_02\\(Clone\\)", s[2]);
            Assert.DoesNotContain("FRAGMENTS", _Item(s[3], "ride_02"));
            Assert.Contains("SELECTED", _Item(s[3], "ride_02"));
            Assert.DoesNotContain("SELECTED", _Item(s[3], "ride_01"));
        }
    }

    [Fact]
    public void ChestsUnlockOneAtATimeWithNetworkTimeAndOpenWithTheirRewards()
    {
        using (var game = new GameRun())
        {
            // Seeds 1000 coins and two unstarted chests, one of 180 minutes and one of 480.
            _Prefs(game, "COIN_KEY", 1000, "chest_key", new List<ChestData> { _Chest(EChestType.NORMAL, 180), _Chest(EChestType.MIDDLE, 480) });
            const string CHESTS = SHOP + "click UI_Shop/*btn_chest" + W;
            // The 2 s wait lets the opening finish before the reward screen is dumped. Collecting
            // then closes UI_OpenChest.
            const string OPEN = "click UI_OpenChest/*btn_open\nwait 2\nscreen\nclick UI_OpenChest/*btn_collect" + W + "screen\n";
            const string D = "UI_ChestDetail/img_bg/*btn_";
            // The third argument false runs without the time server. The list still shows the
            // chest, but opening its detail gives the connection error.
            var s = GameRun.Screens(game.Run("wait 3\n" + CHESTS + "screen\n" + C(ROW + "item1") + "screen", 0, false));
            Assert.Contains("desc [text=\"3H\"]", _Item(s[0], "baoxiang_1"));
            Assert.Contains("*text_content [text=\"Failed to connect time server\"]", s[1]);
            Assert.DoesNotContain("UI_ChestDetail", s[1]);
            // Starting the NORMAL chest shows 02:59:5x and an open-now cost of 160. The ad skips
            // 30 minutes, giving 02:29:5x at a cost of 130. Trying the other chest then reports
            // that another unlock is in progress. Opening item0 now leaves 970 coins, and
            // collecting its 50 gives 1020. The 202 reward shows as ride_02 fragments at 1/5.
            s = GameRun.Screens(game.Run(START + CHESTS + C(ROW + "item1") + "screen\n" + C(D + "start") + "screen\n" + C(D + "watchAD") + "screen\n"
                + C("UI_Notice/*img_bg/*btn_ok") + C(ROW + "item1") + "screen\n" + C(ROW + "item0") + C(D + "openNow") + "screen\n" + OPEN
                + C(ROW + "item0") + C(D + "start") + C("UI_Shop/*btn_ride") + "screen"));
            Assert.Contains("*text_title [text=\"NORMAL CHEST\"]", s[0]);
            Assert.Matches("\\*btn_start [^\\n]*\\n *text \\[text=\"3H\"\\]", s[0]);
            Assert.Matches("\\*text_time \\[text=\"02:59:5\\d\"\\][\\s\\S]*\\*btn_openNow[^\\n]*\\n *text \\[text=\"160\"\\][\\s\\S]*\\*btn_watchAD", s[1]);
            Assert.Contains("*text_content [text=\"WATCH AD SKIPED 30 MINUTES\"]", s[2]);
            Assert.Matches("time \\[text=\"02:29:5\\d\"\\]\\s*cost \\[text=\"130\"\\]", _Item(s[2], "baoxiang_1"));
            Assert.Contains("*text_content [text=\"Another unlock is in progress\"]", s[3]);
            Assert.Contains("*text_coin [text=\"970\"]", s[4]);
            Assert.Matches("rewardCotent\\s*item\\(Clone\\) \\[image=icon_jinbi\\]\\s*m_count \\[text=\"50\"\\]\\s*item\\(Clone\\) \\[image=ride_02\\]\\s*m_count \\[text=\"1\"\\]", s[5]);
            Assert.Contains("*text_coin [text=\"1020\"]", s[5]);
            Assert.DoesNotContain("UI_OpenChest", s[6]);
            Assert.Contains("desc [text=\"1/5\"]", _Item(s[7], "ride_02"));
            // A 9-hour offset is more than either chest's needTime, so the started chest shows
            // OPEN. Opening it empties the chest list.
            s = GameRun.Screens(game.Run("wait 3\n" + CHESTS + "screen\n" + C(ROW + "item0") + OPEN, 9));
            Assert.Contains("desc [text=\"OPEN\"]", _Item(s[0], "baoxiang_2"));
            Assert.Contains("[image=ride_02]", s[1]);
            Assert.Contains("*text_empty", s[2]);
            Assert.DoesNotContain("UI_OpenChest", s[2]);
        }
    }
}
