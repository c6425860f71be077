/*
 * Provides process-wide publish and subscribe keyed by message name. Handlers are stored as plain
 * Delegates so that Action and Action<object> can share one list, and SendNotifyObj chooses the
 * call form for each handler. LTEventBinding reaches the internal _Add and _Remove directly.
 */
using System;
using System.Collections.Generic;

namespace AlnoLor
{
    /// <summary>
    /// 全局消息中心: 按消息名注册回调, 发送时依次调用, 参数可为空
    /// </summary>
    public static class LTEventCenter
    {
        /// <summary>
        /// A list stays in the map after all its handlers are removed.
        /// </summary>
        private static readonly Dictionary<string, List<Delegate>> _handlerMap = new Dictionary<string, List<Delegate>>();

        public static void Regist(string name, Action<object> handler)
        {
            _Add(name, handler);
        }

        public static void Regist(string name, Action handler)
        {
            _Add(name, handler);
        }

        public static void SendNotify(string name)
        {
            SendNotifyObj(name, null);
        }

        public static void SendNotify(string name, object arg)
        {
            SendNotifyObj(name, arg);
        }

        public static void SendNotifyObj(string name, object arg)
        {
            List<Delegate> list;
            // Unknown names and empty lists make a send a silent no-op.
            if (!_handlerMap.TryGetValue(name, out list) || list.Count == 0)
            {
                return;
            }
            //回调中可能增删监听,遍历副本,已移除的不再调用
            foreach (var handler in list.ToArray())
            {
                // A handler removed by an earlier handler during this send is skipped; a handler
                // added during the send first runs on the next one.
                if (!list.Contains(handler))
                {
                    continue;
                }
                // Anything that is not an Action<object> is called as a parameterless Action, and
                // the argument is dropped for it.
                var withArg = handler as Action<object>;
                if (withArg != null)
                {
                    withArg(arg);
                }
                else
                {
                    ((Action)handler)();
                }
            }
        }

        /// <summary>
        /// Null handlers are ignored and a handler already listed is not added twice; delegates
        /// compare equal when they have the same method and target.
        /// </summary>
        internal static void _Add(string name, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }
            List<Delegate> list;
            if (!_handlerMap.TryGetValue(name, out list))
            {
                list = new List<Delegate>();
                _handlerMap[name] = list;
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        internal static void _Remove(string name, Delegate handler)
        {
            List<Delegate> list;
            if (_handlerMap.TryGetValue(name, out list))
            {
                list.Remove(handler);
            }
        }
    }
}
