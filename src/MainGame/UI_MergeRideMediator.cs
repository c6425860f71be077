/*
 * Shows a merge result for the ride data passed with the open message. The data is set on the view
 * before the base open, and OK only closes it.
 */
using AlnoLor.UI;

namespace MainGame
{
    public class UI_MergeRideMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_MergeRide>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_MergeRide", _OnOpenUI);
            _RegistMsg("CLOSE_UI_MergeRide", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            _GetUI<UI_MergeRide>().cacheData = o as RideData;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_MergeRide>().onClick_btn_ok = _OnClickOK;
        }

        void _OnClickOK()
        {
            _CloseAllUI();
        }
    }
}
