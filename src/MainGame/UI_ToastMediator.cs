/*
 * Shows toast messages that close themselves after two seconds. Each open message records the time
 * and text. If a toast is already visible it shakes instead of reopening, and a per-fixed-update
 * check closes it once the latest message is over two seconds old. Text reaches the view through
 * its pre-show hook.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame
{
    class UI_ToastMediator : UIMediator
    {
        private string _needShowStr;
        private float _lastShowTime;
        private float _continueTime = 2;

        protected override void _OnBindUI()
        {
            _BindUI<UI_Toast>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_TOAST_UI", _OnOpenUI);
            // The timer check is added at registration, so it runs every fixed update for the
            // mediator's lifetime, whether the toast is shown or not.
            MonoSingleton<MonoHelper>.instance.AddAction(EActionType.FIXED_UPDATE, _Update);
        }

        protected override void _OnOpenUI(object o)
        {
            _lastShowTime = Time.time;
            _needShowStr = o as string;
            LTDebug.Log("[Toast]:{0}", _needShowStr);
            _GetUI<UI_Toast>()._onPreShow = _InitView;
            // For an already visible toast, the shake plays and the restarted timer keeps it up
            // for two more seconds from this message.
            if (_GetUI<UI_Toast>().img_bg != null && _GetUI<UI_Toast>().img_bg.gameObject.activeInHierarchy)
            {
                _GetUI<UI_Toast>().ShakeAnim();
            }
            else
            {
                base._OnOpenUI(o);
            }
        }

        void _Update()
        {
            if (_GetUI<UI_Toast>().img_bg == null)
            {
                return;
            }
            if (!_GetUI<UI_Toast>().img_bg.gameObject.activeInHierarchy)
            {
                return;
            }
            // Age counts from the most recent open: a toast opened at 10.0 and again at 11.5
            // closes only after 13.5.
            if (Time.time - _lastShowTime > _continueTime)
            {
                _CloseAllUI();
            }
        }

        void _InitView()
        {
            _GetUI<UI_Toast>().text_content.text = _needShowStr;
        }
    }
}
