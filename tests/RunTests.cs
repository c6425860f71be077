/*
 * Plays the game through the host from the first tap to the crash and checks the printed screens,
 * the audio lines and the saved best score along the way. Most tests share one long scripted run,
 * built and played once per test process on first use. That run swings six hundred times and
 * prints a screen every fifth swing, then lets the run end, skips the continue offer, restarts and
 * opens the chest screen. GameRuleTests instead loads prefabs and managers in the test process,
 * within the Engine collection.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlnoLor;
using AlnoLor.Res;
using MainGame;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs through the host: the run from the first tap to the crash.
/// </summary>
public class RunTests
{
    /// <summary>
    /// Dismisses the launch dialogs and ends still holding the idle background, so the next up
    /// releases that first hold.
    /// </summary>
    const string START = "wait 3\nclick UI_Sign/*btn_ok\nwait 1\nclick UI_Guide/*btn_ok\nwait 1\ndown UI_Idle/*img_bg\n";
    /// <summary>
    /// One swing holds for a quarter second and then releases for a tenth. Those waits take 21
    /// frames at sixty per second, and adding the down and up frames makes 23 frames, about 0.383
    /// seconds.
    /// </summary>
    const string SWING = "down\nwait 0.25\nup\nwait 0.1\n";
    /// <summary>
    /// With a screen every fifth swing, the swings print 120 screens. The crash, results and chest
    /// screens follow as the last three.
    /// </summary>
    const int CYCLES = 600;
    // frames of one SWING: down and up run a frame each
    const float CYCLE_SECONDS = 23 / 60f;

    /// <summary>
    /// Lazy makes the long run play only once however many tests read it, and the tests only read
    /// its output.
    /// </summary>
    static readonly Lazy<string> _longRun = new Lazy<string>(() =>
    {
        // Finishes START's hold before the swing cycles begin.
        var script = new StringBuilder(START + "wait 0.25\nup\nwait 0.1\n");
        for (int i = 1; i <= CYCLES; i++)
            script.Append(SWING + (i % 5 == 0 ? "screen\n" : ""));
        script.Append("wait 4\nscreen\nclick UI_Dead/*panel_continue/*btn_continue\nwait 1\nscreen\n"
            + "click UI_Dead/*panel_dead/*btn_restart\nwait 1\nclick UI_Idle/btns/*btn_chest\nwait 1\nscreen");
        using (var game = new GameRun())
            return game.Run(script.ToString());
    });

    static float _Value(string screen, string node, string kind = "text")
    {
        // Takes the number after the node's attribute of the given kind, with or without an
        // opening quote. It returns -1 for a node that is missing or has no number, and the mount
        // test uses that to find screens without a score.
        var m = Regex.Match(screen, Regex.Escape(node) + " \\[" + kind + "=\"?([\\d.]+)");
        return m.Success ? float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : -1;
    }

    static float _Score(string screen)
    {
        return _Value(screen, "*text_score");
    }

    [Fact]
    public void TappingTheIdleBackgroundOpensTheFightScreenAndThePlayerSwings()
    {
        using (var game = new GameRun())
        {
            var output = game.Run(START + "wait 0.3\nscreen\nup\nwait 0.5");
            var screen = GameRun.Screens(output)[0];
            Assert.Contains("UI_Fight", screen);
            Assert.InRange(_Score(screen), 0.1f, 0.3f);
            Assert.DoesNotContain("UI_Idle", screen);
            // The first swing sound must come after the Start event and before the first screen.
            var swing = output.IndexOf("[Audio] one shot move_");
            Assert.InRange(swing, output.IndexOf("[Umeng] event Start"), output.IndexOf("=== screen ==="));
        }
    }

    [Fact]
    public void HoldShootsALinkAheadReleaseFliesOnAndTheScoreRisesByATenthEveryTenthOfASecond()
    {
        var output = _longRun.Value;
        // More than 300 of the 600 swings must log the swing sound followed, at most one line
        // later, by a move sound.
        Assert.True(Regex.Matches(output, "one shot swing\\n(.*\\n)?\\[Audio\\] one shot move_").Count > 300);
        var screens = GameRun.Screens(output);
        for (int i = 1; i < 10; i++)
            Assert.InRange(_Score(screens[i]) - _Score(screens[i - 1]), 5 * CYCLE_SECONDS - 0.1f, 5 * CYCLE_SECONDS + 0.1f);
        // Screen 119 is the last one printed during the swings, so the death sound must come after
        // all of them.
        Assert.True(output.IndexOf("one shot dead") > output.IndexOf(screens[CYCLES / 5 - 1]));
    }

    [Fact]
    public void PickupsRaiseTokensFillEnergyAndACaughtRaceFishEarnsAChest()
    {
        var output = _longRun.Value;
        var screens = GameRun.Screens(output);
        Assert.True(_Value(screens[0], "*text_token") < _Value(screens[9], "*text_token"));
        // Within the first fifteen screens, about 29 seconds in, the energy slider must reach 20
        // with its text shown.
        Assert.Contains(screens.Take(15), s => _Value(s, "*progress_super", "slider") >= 20 && s.Contains("*text_progress [text=\""));
        Assert.Contains("one shot eat_coin_", output);
        Assert.Contains("one shot eat_energy", output);
        Assert.Contains("one shot eat_fish", output);
        // The second-to-last screen is the results panel; the last is the chest screen opened
        // after restarting.
        var dead = screens[screens.Length - 2];
        Assert.Contains("*panel_dead", dead);
        Assert.True(_Value(dead, "*text_integra") > 100);
        Assert.DoesNotContain("NO CHEST", dead);
        Assert.Matches("\\*img_chest_\\w+ \\[image=[^\\n]*\\n\\s+count \\[text=\"[1-9]", dead);
        // The chest counts on the results panel must add up to the numbers shown on the chest
        // screen.
        int earned = Regex.Matches(dead, "count \\[text=\"(\\d+)").Sum(m => int.Parse(m.Groups[1].Value));
        Assert.Equal(earned, Regex.Matches(screens.Last(), "number \\[text=\"(\\d+)").Sum(m => int.Parse(m.Groups[1].Value)));
    }

    [Fact]
    public void CheckpointBannersShowAt30_80And120()
    {
        var output = _longRun.Value;
        var screens = GameRun.Screens(output);
        string[] images = { "*img_jingyu", "*img_chengchuan", "*img_yinwuluo" };
        float[] points = { 30, 80, 120 };
        for (int i = 0; i < 3; i++)
        {
            // The node must sit directly under UI_Checkpoint at two spaces of indentation. The
            // first screen showing it must score no more than 4 past the checkpoint, about two
            // screens' worth.
            var banner = screens.First(s => s.Contains("UI_Checkpoint\n  " + images[i]));
            Assert.InRange(_Score(banner), points[i], points[i] + 4);
        }
        Assert.Equal(3, Regex.Matches(output, "one shot check_point").Count);
        // The last screen printed during the swings must already be past the third checkpoint.
        Assert.True(_Score(screens[CYCLES / 5 - 1]) >= 130);
    }

    [Fact]
    public void FullEnergyFadesToTheMountFor20SecondsThenTheRunGoesOn()
    {
        var output = _longRun.Value;
        // Everything before this logged marker belongs to the run before the mount, and screens
        // are counted from the marker on.
        var trigger = output.IndexOf("触发切换场景");
        var matches = Regex.Matches(output.Substring(trigger), "=== screen ===[\\s\\S]*?=== end ===");
        var screens = matches.Select(m => m.Value).ToArray();
        // gone is the first screen with no score, and back is the first screen after it that has a
        // score again.
        int gone = Array.FindIndex(screens, s => _Score(s) < 0);
        int back = Array.FindIndex(screens, gone, s => _Score(s) >= 0);
        Assert.Contains(screens.Take(back), s => s.Contains("*img_cover"));
        // Each screen gap is about 1.92 seconds, so at least 11 gaps are needed to cover 20
        // seconds.
        Assert.True((back - gone) * 5 * CYCLE_SECONDS >= 20);
        // The second argument is a length, so the slice runs from the marker to the start of the
        // last scoreless screen.
        var ride = output.Substring(trigger, matches[back - 1].Index);
        Assert.Contains("one shot ride_jump", ride);
        Assert.DoesNotContain("one shot move_", ride);
        var before = GameRun.Screens(output.Substring(0, trigger)).Last();
        // The score must resume within 3 of where it stood before the mount, and it must then keep
        // rising.
        Assert.InRange(_Score(screens[back]) - _Score(before), 0, 3);
        Assert.True(_Score(screens[back + 2]) > _Score(screens[back]));
    }

    [Fact]
    public void AStickHitEndsTheRunWithTheContinueCountdownAndKeepsTheBestScore()
    {
        using (var game = new GameRun())
        {
            // No input follows the first release, so the death sound and the continue panel are
            // found within the three-second wait.
            var output = game.Run(START + "wait 0.3\nup\nwait 3\nscreen\nwait 1\nscreen\nwait 5\nscreen");
            Assert.Contains("[Audio] one shot dead\n[Audio] stop bg_game\n[Audio] one shot game_over", output);
            var screens = GameRun.Screens(output);
            Assert.Contains("*panel_continue", screens[0]);
            Assert.DoesNotContain("*panel_dead", screens[0]);
            var score = _Value(screens[0], "*continue_text_score");
            Assert.InRange(score, 1, 5);
            // A second later the continue countdown slider must have dropped by at least 0.15 and
            // still be above 0.05.
            Assert.InRange(_Value(screens[1], "*progress_ad", "slider"), 0.05f, _Value(screens[0], "*progress_ad", "slider") - 0.15f);
            Assert.Contains("*panel_dead", screens[2]);
            Assert.Equal(score, _Value(screens[2], "*text_score_t"));
            // A second launch on the same data folder shows this run's score as the best on the
            // idle screen.
            var best = game.Run("wait 3\nscreen");
            Assert.Equal(score, _Value(GameRun.Screens(best)[0], "*text_best"));
        }
    }
}

[Collection("Engine")]
public class GameRuleTests
{
    /// <summary>GameManager, which the sounds and states ask, reads the service helper that the host creates.</summary>
    public GameRuleTests()
    {
        // A helper is only created when none exists, so later tests reuse the first one.
        if (GameServiceHelper.instance == null)
            new GameObject("GameServiceHelper").AddComponent<GameServiceHelper>();
    }

    static GameObject _Load(string path)
    {
        // Instantiates a copy of the loaded prefab, so each test gets its own object.
        return UnityEngine.Object.Instantiate(LTABLoader.instance.LoadDataImmediate<GameObject>(path));
    }

    [Fact]
    public void ARegrabAfterFreeFlightPutsABeamAtTheNewLinkPoint()
    {
        // The audio manager and a pool holding the liehen prefab are set up before the link state
        // is entered. The beam is then looked up under the world's normalObj/item.
        GlobalUnit.audioManager = new AudioManager();
        AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(LTABLoader.instance.LoadDataImmediate<GameObject>("Assets/data/prefab/items/liehen.prefab"), 1, 1));
        var world = _Load("Assets/data/prefab/world.prefab");
        var player = _Load("Assets/data/prefab/player.prefab").GetComponent<PlayerController>();
        player.linkData.linkPos = new Vector3(7, 5, 0);
        new PlayerStateLinkIng(player).OnEnter(new PlayerStateLinkPre(player), null);
        var beam = world.transform.Find("normalObj/item/liehen");
        UnityEngine.Object.DestroyImmediate(world);
        UnityEngine.Object.DestroyImmediate(player.gameObject);
        Assert.NotNull(beam);
        Assert.Equal(new Vector3(7, 5, 0), beam.position);
    }

    [Fact]
    public void ADestroyedCameraNoLongerHandlesEvents()
    {
        var camera = _Load("Assets/data/prefab/fcamera.prefab");
        UnityEngine.Object.DestroyImmediate(camera);
        LTEventCenter.SendNotify("RESET_CAMERA", new Vector3(1, 2, 3));
        // The camera's local position must stay at zero, because no handler of the destroyed
        // camera moves it.
        Assert.Equal(Vector3.zero, camera.transform.localPosition);
    }

    [Fact]
    public void ALoopPlayedAfterAMutedOneIsHeardOnceUnmuted()
    {
        ConfigManager.instance.AddNeedLoadConfig<AutoGen.AudioStencilConfig>();
        ConfigManager.instance.LoadAll(() => { });
        var audio = new AudioManager();
        audio.InitConfig(ConfigManager.instance.GetConfig<AutoGen.AudioStencilConfig>());
        audio.InitObj();
        // Stopping the loop while muted and then restoring must not leave it silent. The second
        // play must run at volume 1, read from the private map of looping sources by file name.
        audio.PreloadAudios(7200013);
        audio.MuteAudio();
        audio.PlayAudio(7200013);
        audio.StopAudio(7200013);
        audio.RestoreAudio();
        audio.PlayAudio(7200013);
        var playing = (System.Collections.Generic.Dictionary<string, AudioSource>)typeof(AudioManager)
            .GetField("_cacheContinueMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(audio);
        Assert.Equal(1f, playing["bg_game.wav"].volume);
    }
}
