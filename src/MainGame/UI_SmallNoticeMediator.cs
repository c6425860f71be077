/*
 * Shows a short text notice. The string from the open message is set on the view before the base
 * open, and OK closes it; a non-string payload sets null text.
 */
using AlnoLor.UI;

namespace MainGame
{
    public class UI_SmallNoticeMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_SmallNotice>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_SmallNotice", _OnOpenUI);
            _RegistMsg("CLOSE_UI_SmallNotice", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            _GetUI<UI_SmallNotice>().contextStr = o as string;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_SmallNotice>().onClick_btn_ok = _OnClickOk;
        }

        void _OnClickOk()
        {
            _CloseAllUI();
        }
    }
}
