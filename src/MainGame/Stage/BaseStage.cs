/*
 * Base class for game stages that MainLogic runs as states. Each stage registers its event
 * container's handlers only while it is active. It asks to switch by setting _nextStage, which the
 * next OnRuning passes to owner.ChangeStage.
 */
using AlnoLor;
using UnityEngine;

namespace MainGame.Stage
{
    /// <summary>
    /// 主逻辑
    /// </summary>
    public abstract class BaseStage : BaseState
    {
        /// <summary>
        /// 下一个阶段
        /// </summary>
        protected EStageType _nextStage;
        /// <summary>
        /// 进入的阶段
        /// </summary>
        protected EStageType _enterStage;

        /// <summary>
        /// 游戏的模型拥有者
        /// </summary>
        public MainLogic owner { get; private set; }

        /// <summary>
        /// Filled by FollowEvent in the constructor; its handlers are registered only between
        /// OnEnter and OnExit.
        /// </summary>
        protected LTEventContainer _eventContainer;
        protected abstract void FollowEvent();

        public BaseStage(EStageType id, MainLogic owner)
        {
            this.owner = owner;
            this.id = (int)id;
            this._eventContainer = new LTEventContainer();
            // FollowEvent runs inside the base constructor, before the derived constructor body,
            // so it can't rely on fields that body assigns.
            FollowEvent();
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            _eventContainer.RegistAll();
            // Cleared on each entry so a request left from an earlier visit doesn't switch stages
            // immediately.
            _nextStage = EStageType.NONE;
            // With no exitState, _enterStage keeps whatever value it had before.
            if (exitState != null)
            {
                _enterStage = (EStageType)exitState.id;
            }
        }
        public override void OnRuning(object param)
        {
            base.OnRuning(param);


            if (_nextStage != EStageType.NONE)
            {
                // A stage that names itself as next logs an error and stays put instead of
                // re-entering.
                if (_nextStage == (EStageType)id)
                {
                    Debug.LogError("_nextStage is self:" + _nextStage);
                    return;
                }
                owner.ChangeStage(_nextStage, param);
            }
        }
        public override void OnExit(BaseState enterState, object param)
        {
            base.OnExit(enterState, param);
            _eventContainer.UnRegistAll();
        }

    }
}
