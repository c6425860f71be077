/*
 * Shows a skip-ads prompt and runs the callback passed with the open message once OK is pressed.
 * The callback is stored at open. A payload that is not an Action leaves it null, and OK then only
 * closes the prompt.
 */
using System;
using AlnoLor.UI;

namespace MainGame
{
    class UI_SkipAdsMediator : UIMediator
    {
        private Action _cb;

        protected override void _OnBindUI()
        {
            _BindUI<UI_Skipads>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_SKIPADS_UI", _OnOpenUI);
        }

        protected override void _OnOpenUI(object o)
        {
            _cb = o as Action;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Skipads>().onClick_btn_ok = _OnClickOK;
        }

        void _OnClickOK()
        {
            _CloseAllUI();
            // The views close before the callback runs, so anything the callback opens is not
            // closed by this click.
            _cb?.Invoke();
        }
    }
}
