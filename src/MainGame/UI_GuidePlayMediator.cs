/*
 * Binds the guided-play view to its open and close messages. Its event binding only defers to the
 * base class.
 */
using AlnoLor.UI;

namespace MainGame
{
    public class UI_GuidePlayMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_GuidePlay>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_GuidePlay", _OnOpenUI);
            _RegistMsg("CLOSE_UI_GuidePlay", _OnCloseUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
        }
    }
}
