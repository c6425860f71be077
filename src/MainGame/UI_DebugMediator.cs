/*
 * Debug panel showing frame timing. While the panel is visible, _Update runs every frame and,
 * about once per second, writes the average frame time and frames per second to the view.
 */
using UnityEngine;
using AlnoLor.UI;
using AlnoLor;

namespace MainGame
{
    /// <summary>
    /// 调试面板
    /// </summary>
    class UI_DebugMediator : UIMediator
    {
        public const float showTime = 1.0f;
        private int count = 0;
        private float deltaTime = 0;

        public UI_DebugMediator()
        {
        }
        protected override void _OnBindUI()
        {
            _BindUI<UI_Debug>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_DEBUG_UI", _OnOpenUI);
            _RegistMsg("CLOSE_DEBUG_UI", _CloseAllUI);
        }

        protected override void _OnAllUIShowed()
        {
            base._OnAllUIShowed();

            // Frames are counted only while the panel is shown. The counters aren't reset on hide,
            // so a partial window carries over into the next show.
            MonoHelper.instance.AddAction(EActionType.UPDATE, _Update);
        }

        protected override void _OnAllUIHide()
        {
            base._OnAllUIHide();

            MonoHelper.instance.RemoveAction(EActionType.UPDATE, _Update);
        }

        private void _Update()
        {
            count += 1;
            deltaTime += Time.deltaTime;
            if (deltaTime >= showTime)
            {
                // Averages over the whole window; for example, 60 frames in 1.0 s give 60.00 fps
                // and 16.7 ms.
                float fps = count / deltaTime;
                float ms = deltaTime * 1000.0f / count;
                string text = string.Format(" 当前每帧渲染间隔：{0:0.0} ms ({1:0.00} 帧每秒)", ms, fps);
                _GetUI<UI_Debug>().text_bttom.text = text;
                count = 0;
                deltaTime = 0;
            }
        }
    }
}
