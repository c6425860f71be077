/*
 * Mediator for the chest list popup. Its open, close and refresh messages show, hide and redraw
 * the view, and its close button closes it.
 */
using UnityEngine;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_ChestListMediator : UIMediator
    {
        public UI_ChestListMediator()
        {
          
        }

        protected override void _OnBindUI()
        {
            _BindUI<UI_ChestList>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_ChestList", _OnOpenUI);
            _RegistMsg("CLOSE_UI_ChestList", _OnCloseUI);
            _RegistMsg("REFRESH_UI_ChestList", _OnRefreshUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_ChestList>().onClick_btn_close = _OnClickClose;
        }

      
        private void _OnRefreshUI()
        {
            // Redraws the view's content in place without reopening it.
            _GetUI<UI_ChestList>().Refresh();
        }

    
        private void _OnClickClose()
        {
            _CloseAllUI();
        }
    }
}
