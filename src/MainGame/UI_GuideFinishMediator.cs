/*
 * Shows the end-of-guide screen with two choices. Again resets the game, then reopens the guided
 * play view and re-enters the guide. OK returns to the idle screen and then resets.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_GuideFinishMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_GuideFinish>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_GuideFinish", _OnOpenUI);
            _RegistMsg("CLOSE_UI_GuideFinish", _OnCloseUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_GuideFinish>().onClick_btn_ok = _OnClickOk;
            _GetUI<UI_GuideFinish>().onClick_btn_again = _OnClickAgain;
        }

        void _OnClickAgain()
        {
            // The reset is broadcast before the guided play view opens and the guide is entered,
            // so guide setup starts from a reset game.
            _CloseAllUI();
            LTEventCenter.SendNotify("RESET_GAME");
            LTEventCenter.SendNotify("OPEN_UI_GuidePlay");
            LTEventCenter.SendNotify("ENTER_USER_GUIDE");
        }
        
        void _OnClickOk()
        {
            // Here the idle screen opens before the reset is broadcast, the reverse of the order
            // used by _OnClickAgain.
            _CloseAllUI();
            LTEventCenter.SendNotify("OPEN_IDLE_UI");
            LTEventCenter.SendNotify("RESET_GAME");
        }
    }
}
