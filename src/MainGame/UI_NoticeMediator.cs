/*
 * Defines the title-and-content payload for notices and the mediator that shows it. Data is set on
 * the view before it opens. Closing broadcasts NOTICE_CLOSED, which the idle mediator uses to open
 * its next queued notice.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class NoticeData
    {
        public string title;
        public string content;
    }
    class UI_NoticeMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_Notice>();
        }

        protected override void _OnRegistMsg()
        {
            // Only an open message is registered; the view closes through its OK button.
            _RegistMsg("OPEN_UI_Notice", _OnOpenUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Notice>().onClick_btn_ok = _OnClickBack;
        }

        protected override void _OnOpenUI(object o)
        {
            _GetUI<UI_Notice>().noticeData = o as NoticeData;
            base._OnOpenUI(o);
        }

        void _OnClickBack()
        {
            _CloseAllUI();
            LTEventCenter.SendNotify("NOTICE_CLOSED");
        }
    }
}
