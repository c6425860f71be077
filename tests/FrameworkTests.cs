/*
 * Tests framework pieces in the test process itself rather than through the host: event binding
 * and registration, the state machine's enter and exit order, repeating and time-scaled timers,
 * the object pool, input direction encoding, and config tables loaded from JSON. Every class in
 * the Engine collection shares one Engine fixture. Its static constructor points the engine at the
 * project folder and a temporary data folder before any test there runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlnoLor;
using AlnoLor.Utils;
using AutoGen;
using UnityEngine;
using Xunit;

/// <summary>Runs the in-process tests one at a time against the Unity stand-in, with their own data folder.</summary>
[CollectionDefinition("Engine")]
public class EngineCollection : ICollectionFixture<Engine> { }

public class Engine
{
    /// <summary>
    /// The variables must be set before any engine code reads them. The data folder gets a unique
    /// name and is deleted when the process exits, not after each test.
    /// </summary>
    static Engine()
    {
        Environment.SetEnvironmentVariable("UNITY_PROJECT_DIR", GameRun.Root);
        var dataDir = Path.Combine(Path.GetTempPath(), "game-unit-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", dataDir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true); };
    }
}

[Collection("Engine")]
public class FrameworkTests
{
    /// <summary>
    /// Logs each callback as a line holding the state id, the other state's id (a dash when there
    /// is none) and the parameter, so the test can compare the exact order.
    /// </summary>
    class LogState : BaseState
    {
        readonly List<string> _log;
        public LogState(int id, List<string> log) { this.id = id; _log = log; }
        public override void OnEnter(BaseState exitState, object param) { _log.Add("enter " + id + " from " + (exitState == null ? "-" : exitState.id.ToString()) + " " + param); }
        public override void OnRuning(object param) { _log.Add("run " + id + " " + param); }
        public override void OnExit(BaseState enterState, object param) { _log.Add("exit " + id + " to " + enterState.id + " " + param); }
    }

    [Fact]
    public void EventsReachHandlersOnlyWhileTheirContainerIsRegistered()
    {
        var c = new LTEventContainer();
        int plain = 0, always = 0, late = 0;
        object got = null;
        c.BindEvent("T_EVENT", () => plain++);
        c.BindEvent("T_EVENT", o => got = o);
        // Bound with false, this handler is reached even before RegistAll; the first send counts
        // only for always.
        c.BindEvent("T_EVENT", () => always++, false);
        LTEventCenter.SendNotify("T_EVENT", 1);
        Assert.Equal((0, null, 1), (plain, got, always));

        c.RegistAll();
        // Registering twice still delivers each event once: plain ends at 1, not 2.
        c.RegistAll();
        LTEventCenter.SendNotify("T_EVENT", "x");
        Assert.Equal((1, (object)"x", 2), (plain, got, always));

        // A handler bound after registration gets nothing until RegistAll runs again, so late
        // stays 0 through the next send.
        c.BindEvent("T_EVENT", () => late++);
        c.UnRegistAll();
        LTEventCenter.SendNotifyObj("T_EVENT", 5);
        Assert.Equal((1, (object)"x", 3, 0), (plain, got, always, late));

        c.RegistAll();
        // With no argument the object handler receives null, which is why got returns to null.
        LTEventCenter.SendNotify("T_EVENT");
        Assert.Equal((2, null, 4, 1), (plain, got, always, late));
    }

    [Fact]
    public void StateChangeExitsTheOldStateBeforeEnteringTheNew()
    {
        var log = new List<string>();
        var fsm = new StateMachine();
        fsm.Add(new LogState(1, log));
        fsm.Add(new LogState(2, log));
        fsm.ChangeState(1);
        fsm.ChangeState(2, "p");
        fsm.OnRunning("r");
        // An id with no added state changes nothing: the log gains no line and the current state
        // stays 2.
        fsm.ChangeState(9);
        Assert.Equal(new[] { "enter 1 from - ", "exit 1 to 2 p", "enter 2 from 1 p", "run 2 r" }, log);
        Assert.Same(fsm.Find(2), fsm.currState);
    }

    [Fact]
    public void TimersFireTheirRepeatCountStopWhenRemovedAndFollowTimeScale()
    {
        int once = 0, thrice = 0, ever = 0, removed = 0, scaled = 0;
        var t = LTTimeManager.instance;
        t.AddTimer(0.5f, () => once++, 1);
        t.AddTimer(0.5f, () => thrice++, 3);
        t.AddTimer(0.5f, () => ever++, -1);
        int id = t.AddTimer(0.5f, () => removed++, -1);
        // With a half-second interval, 1.2 seconds holds two firings, at 0.5 and 1.0. The timer
        // with one repeat stops after its first firing.
        HostLoop.RunSeconds(1.2f);
        Assert.Equal((1, 2, 2, 2), (once, thrice, ever, removed));
        t.RemoveTimer(id);
        HostLoop.RunSeconds(3f);
        // After 4.2 seconds in all, the endless timer has fired eight times (0.5 through 4.0). The
        // three-repeat timer stops at 3, and the removed one stays at 2.
        Assert.Equal((1, 3, 8, 2), (once, thrice, ever, removed));

        t.AddTimer(1f, () => scaled++, 1);
        try
        {
            // At time scale zero no time passes for the timer. At scale one it fires between 0.9
            // and 1.1 seconds, and the finally block restores the scale even if an assertion
            // fails.
            Time.timeScale = 0;
            HostLoop.RunSeconds(2f);
            Assert.Equal(0, scaled);
            Time.timeScale = 1;
            HostLoop.RunSeconds(0.9f);
            Assert.Equal(0, scaled);
            HostLoop.RunSeconds(0.2f);
            Assert.Equal(1, scaled);
        }
        finally
        {
            Time.timeScale = 1;
        }
    }

    [Fact]
    public void PoolNamesInstancesByKeyAndClearUseQueueEmptiesTheParent()
    {
        var pool = AlnoLorObjPool.instance;
        var template = new GameObject("t_ground");
        new GameObject("leaf").transform.SetParent(template.transform);
        // The first pool is keyed by the template's name and the second by the explicit key, so
        // both hand out copies of the same template.
        pool.AddObjPool(new AlnoLorObjPollData(template, 1, 4));
        pool.AddObjPool(new AlnoLorObjPollData("t_plants", template, 1, 1));
        var bg = new GameObject("bg");
        var used = new List<GameObject>();
        foreach (var key in new[] { "t_ground", "t_ground", "t_plants", "t_plants" })
        {
            var obj = pool.GetObj(key);
            Assert.Equal(key, obj.name);
            Assert.False(obj.activeSelf);
            Assert.Equal(1, obj.transform.childCount);
            obj.transform.SetParent(bg.transform);
            obj.SetActive(true);
            used.Add(obj);
        }
        Assert.NotSame(used[0], used[1]);
        // Two requests for t_plants return the same object, so bg ends with three children, not
        // four.
        Assert.Same(used[2], used[3]);
        Assert.Equal(3, bg.transform.childCount);

        // Each call clears the pool named by bg's first child. The guard ends the loop after ten
        // calls if children stop being removed.
        for (int guard = 0; bg.transform.childCount > 0 && guard < 10; guard++)
            pool.ClearUseQueue(bg.transform.GetChild(0).name);
        Assert.Equal(0, bg.transform.childCount);
        Assert.All(used, o => Assert.False(o.activeSelf));
        // A cleared object is handed out again by the next request.
        Assert.Contains(pool.GetObj("t_ground"), used);
    }

    [Fact]
    public void AnInputCodeDecodesToTheDirectionItEncodes()
    {
        foreach (var dir in new[] { Vector3.right, new Vector3(-1, 0, 1).normalized })
            Assert.InRange(Vector3.Angle(dir, VectorEx.InputToVec(VectorEx.VecToInput(dir))), 0f, 2f);
    }

    [Fact]
    public void ConfigTablesLoadFromJsonAndGiveRowsById()
    {
        ConfigManager.instance.AddNeedLoadConfig<DisperseConfig>();
        ConfigManager.instance.AddNeedLoadConfig<BoxStencilConfig>();
        bool loaded = false;
        ConfigManager.instance.LoadAll(() => loaded = true);
        // LoadAll has already called its callback by the time it returns.
        Assert.True(loaded);

        var disperse = ConfigManager.instance.GetConfig<DisperseConfig>();
        Assert.Equal(4, disperse.GetDataList().Count);
        Assert.Equal(20, disperse.GetConfigById(9000001).data);
        var box = ConfigManager.instance.GetConfig<BoxStencilConfig>().GetConfigById(402);
        Assert.Equal(("Silver Chest", 100, 480), (box.name, box.reward_coin, box.unlock_time));
        Assert.Equal(new[] { 202, 203 }, box.reward_item.AutoSubstring(1).SplitToInt(","));
    }
}
