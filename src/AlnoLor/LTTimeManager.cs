/*
 * Runs frame-driven timers without a component of their own: the constructor adds _Update to
 * MonoHelper's UPDATE list. Each frame, _Update adds the scaled Time.deltaTime to every live
 * timer. AddTimer returns an increasing id that RemoveTimer accepts. LTDebug formats its text only
 * when arguments are passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 定时器: 每帧按缩放后的Time.deltaTime计时, 由MonoHelper的UPDATE驱动
    /// </summary>
    public class LTTimeManager
    {
        private class Timer
        {
            public int id;
            public float interval;
            public float elapsed;
            public int repeat;
            public Action callback;
            /// <summary>
            /// Set on removal so that a snapshot taken earlier in _Update skips this timer.
            /// </summary>
            public bool isRemoved;
        }

        private static LTTimeManager _instance;
        public static LTTimeManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LTTimeManager();
                }
                return _instance;
            }
        }

        private readonly List<Timer> _timers = new List<Timer>();
        private int _lastId;

        private LTTimeManager()
        {
            MonoHelper.instance.AddAction(EActionType.UPDATE, _Update);
        }

        /// <summary>
        /// 每隔seconds秒回调一次, repeat为次数, 小于等于0时一直重复; 返回定时器id
        /// </summary>
        public int AddTimer(float seconds, Action callback, int repeat)
        {
            // Ids start at 1 and only grow, so 0 is never returned.
            Timer timer = new Timer
            {
                id = ++_lastId,
                interval = Mathf.Max(0f, seconds),
                repeat = repeat,
                callback = callback,
            };
            _timers.Add(timer);
            return timer.id;
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void RemoveTimer(int id)
        {
            for (int i = 0; i < _timers.Count; i++)
            {
                if (_timers[i].id == id)
                {
                    _timers[i].isRemoved = true;
                    _timers.RemoveAt(i);
                    return;
                }
            }
        }

        private void _Update()
        {
            float deltaTime = Time.deltaTime;
            //回调中可能增删定时器,遍历副本
            foreach (var timer in _timers.ToArray())
            {
                if (timer.isRemoved)
                {
                    continue;
                }
                timer.elapsed += deltaTime;
                if (timer.elapsed < timer.interval)
                {
                    continue;
                }
                // Subtracting keeps the overshoot: with interval 1 and 0.6s frames, it fires at
                // 1.2s and 2.4s. A timer fires at most once per frame, so a 2.5s frame fires it
                // once and leaves 1.5, and it fires again on the next frame.
                timer.elapsed -= timer.interval;
                // A finite timer is removed before its last callback, so that callback may add new
                // timers freely; repeat 3 gives three calls.
                if (timer.repeat > 0 && --timer.repeat == 0)
                {
                    RemoveTimer(timer.id);
                }
                if (timer.callback != null)
                {
                    timer.callback();
                }
            }
        }
    }

    public static class LTDebug
    {
        public static void Log(string format, params object[] args)
        {
            // Without arguments the format string is logged as is, so literal braces in a plain
            // message do not throw.
            Debug.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
