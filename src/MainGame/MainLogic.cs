/*
 * Runs the game's top-level stage state machine. The constructor registers the Init and Main
 * stages, passing this instance so that stages can call ChangeStage, and hooks Unity's update
 * callbacks through MonoHelper. Start enters INIT, and each frame's update ticks the current
 * stage.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class MainLogic
    {
        private StateMachine _stageFSM;


        internal MainLogic()
        {
            _InitStageFSM();
            Debug.Log("初始化状态机完成");

            MonoHelper.instance.AddAction(EActionType.UPDATE, _OnUpdate);
            MonoHelper.instance.AddAction(EActionType.LATE_UPDATE, _OnLateUpdate);
            MonoHelper.instance.AddAction(EActionType.FIXED_UPDATE, _OnFixedUpdate);
            Debug.Log("注册常用unity回调完成");
        }

        internal void Start()
        {
            _stageFSM.ChangeState((int)Stage.EStageType.INIT, null);
        }

        /// <summary>
        /// Switches stages only if the stage was registered in _InitStageFSM. An unregistered stage
        /// logs an error and keeps the current one.
        /// </summary>
        internal void ChangeStage(Stage.EStageType stageType, object param)
        {
            if (_stageFSM.Find((int)stageType) == null)
            {
                Debug.LogError(stageType + "尚未注册!");
                return;
            }
            _stageFSM.ChangeState((int)stageType, param);
        }

        void _OnUpdate()
        {
            // Only the per-frame update drives the state machine. The late and fixed update hooks
            // are registered but empty.
            _stageFSM.OnRunning(null);
        }

        void _OnLateUpdate()
        {
        }

        void _OnFixedUpdate()
        {
        }

        void _InitStageFSM()
        {
            _stageFSM = new StateMachine();
            _stageFSM.Add(new Stage.Stage_Init(this));
            _stageFSM.Add(new Stage.Stage_Main(this));
        }
    }
}
