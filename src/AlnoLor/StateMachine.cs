/*
 * Keeps states keyed by their integer id and switches between them. A change calls OnExit on the
 * outgoing state and then OnEnter on the incoming one; each is told about the other and both get
 * the same parameter. OnRunning forwards a per-frame parameter to the current state only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 状态基类, id在状态机中唯一
    /// </summary>
    public class BaseState
    {
        public int id { get; protected set; }

        public virtual void OnEnter(BaseState exitState, object param)
        {
        }

        public virtual void OnRuning(object param)
        {
        }

        public virtual void OnExit(BaseState enterState, object param)
        {
        }
    }

    /// <summary>
    /// 状态机: 切换时先退出旧状态, 再进入新状态
    /// </summary>
    public class StateMachine
    {
        private readonly Dictionary<int, BaseState> _stateMap = new Dictionary<int, BaseState>();

        public BaseState currState { get; private set; }

        public void Add(BaseState state)
        {
            // Indexer assignment means a second state with the same id replaces the first rather
            // than throwing.
            _stateMap[state.id] = state;
        }

        public BaseState Find(int id)
        {
            BaseState state;
            _stateMap.TryGetValue(id, out state);
            return state;
        }

        public void ChangeState(int id, object param = null)
        {
            BaseState enterState = Find(id);
            // An unknown id is logged and ignored, so the current state stays as it was.
            if (enterState == null)
            {
                Debug.LogError("状态不存在:" + id);
                return;
            }
            BaseState exitState = currState;
            if (exitState != null)
            {
                exitState.OnExit(enterState, param);
            }
            // currState is updated before OnEnter runs, so code inside OnEnter already sees the
            // new state as current.
            currState = enterState;
            enterState.OnEnter(exitState, param);
        }

        public void OnRunning(object param)
        {
            if (currState != null)
            {
                currState.OnRuning(param);
            }
        }
    }
}
