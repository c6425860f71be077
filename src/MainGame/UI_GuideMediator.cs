/*
 * Shows the guide screen at most once per mediator instance. The first open message sets a flag
 * and opens the view; later ones are ignored, even after the view closes.
 */
using AlnoLor.UI;
using AlnoLor.Utils;

namespace MainGame
{
    public class UI_GuideMediator : UIMediator
    {
        bool _hasShowed = false;
        
        protected override void _OnBindUI()
        {
            _BindUI<UI_Guide>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_Guide", _OnOpenUI);
            _RegistMsg("CLOSE_UI_Guide", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            // The flag is never cleared, so both the idle and sign screens can send OPEN_UI_Guide
            // but only the first request opens it.
            if (_hasShowed)
            {
                return;
            }

            _hasShowed = true;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Guide>().onClick_btn_ok = _OnClickOk;
        }

        void _OnClickOk()
        {
            _CloseAllUI();
            // The analytics event is logged only while the first-launch flag is set.
            if (LocalData.instance.isFirstLaunch)
            {
                GlobalUnit.analytics.LogEvent("Tutoria_OK");
            }
        }
    }
}
