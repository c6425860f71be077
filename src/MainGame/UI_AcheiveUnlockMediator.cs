/*
 * Mediator for the achievement-unlock popup. The open message's payload is handed to the view as
 * its ShopItem before the view opens, and the OK button plays the button sound and closes it.
 */
using UnityEngine;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_AcheiveUnlockMediator : UIMediator
    {
        private ShopItem _cacheItem;
        public UI_AcheiveUnlockMediator()
        {
          
        }

        protected override void _OnBindUI()
        {
            _BindUI<UI_AcheiveUnlock>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_AcheiveUnlock", _OnOpenUI);
            _RegistMsg("CLOSE_UI_AcheiveUnlock", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {

            // A payload that isn't a ShopItem becomes null rather than throwing.
            _cacheItem = o as ShopItem;
            _GetUI<UI_AcheiveUnlock>().cacheItem = _cacheItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_AcheiveUnlock>().onClick_btn_ok = _OnClickOK;
        }

        private void _OnClickOK()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _CloseAllUI();
        }
    }
}
