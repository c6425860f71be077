/*
 * Lets plain classes hook Unity's frame, physics and pause messages: they add Actions under an
 * EActionType, and the single MonoHelper object runs the matching list from each Unity message.
 * Access goes through MonoSingleton.instance, which creates the object on first use.
 */
using System;
using System.Collections.Generic;

namespace AlnoLor
{
    public enum EActionType
    {
        UPDATE,
        LATE_UPDATE,
        FIXED_UPDATE,
        APPLICATION_PAUSE,
    }

    /// <summary>
    /// 给非MonoBehaviour的逻辑提供unity回调和协程
    /// </summary>
    public class MonoHelper : MonoSingleton<MonoHelper>
    {
        private readonly Dictionary<EActionType, List<Action>> _actionMap = new Dictionary<EActionType, List<Action>>();

        /// <summary>
        /// The same delegate is added only once; a null action still creates the empty list.
        /// </summary>
        public void AddAction(EActionType type, Action action)
        {
            List<Action> list;
            if (!_actionMap.TryGetValue(type, out list))
            {
                list = new List<Action>();
                _actionMap[type] = list;
            }
            if (action != null && !list.Contains(action))
            {
                list.Add(action);
            }
        }

        public void RemoveAction(EActionType type, Action action)
        {
            List<Action> list;
            if (_actionMap.TryGetValue(type, out list))
            {
                list.Remove(action);
            }
        }

        private void _CallActions(EActionType type)
        {
            List<Action> list;
            if (!_actionMap.TryGetValue(type, out list) || list.Count == 0)
            {
                return;
            }
            //回调中可能增删回调,遍历副本,已移除的不再调用
            foreach (var action in list.ToArray())
            {
                if (list.Contains(action))
                {
                    action();
                }
            }
        }

        private void Update()
        {
            _CallActions(EActionType.UPDATE);
        }

        private void LateUpdate()
        {
            _CallActions(EActionType.LATE_UPDATE);
        }

        private void FixedUpdate()
        {
            // Runs at the physics step rate, which can be more or less than once per frame.
            _CallActions(EActionType.FIXED_UPDATE);
        }

        private void OnApplicationPause(bool pause)
        {
            // Only the move into pause triggers callbacks; resuming calls nothing.
            if (pause)
            {
                _CallActions(EActionType.APPLICATION_PAUSE);
            }
        }
    }
}
