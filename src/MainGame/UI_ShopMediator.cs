/*
 * Runs the shop screen with a coin display. The open message carries an int telling where the shop
 * was opened from, and the current player and ride items are cached at that moment. Tabs redraw
 * the list by type, and refresh messages redraw the current tab only while the shop is shown. Back
 * returns to idle or to the dead screen, depending on the cached origin.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    class UI_ShopMediator : UIMediator
    {
        private ShopItem _cachePlayerItem;
        private ShopItem _cacheRideItem;
        private int _cacheIndex;

        protected override void _OnBindUI()
        {
            _BindUI<UI_Shop>();
            _BindUI<UI_Coin>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_SHOP_UI", _OnOpenUI);
            _RegistMsg("REFRESH_SHOP_ITEM", _OnRefreshItem);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Shop>().onClick_btn_back = _OnClickBack;
            _GetUI<UI_Shop>().onClick_btn_charactor = _OnClickCharactorTab;
            _GetUI<UI_Shop>().onClick_btn_ride = _OnClickRideTab;
            _GetUI<UI_Shop>().onClick_btn_chest = _OnClickChestTab;
        }

        protected override void _OnOpenUI(object o)
        {
            // The cast needs a boxed int, so any other payload throws; idle sends 1.
            _cacheIndex = (int)o;
            _cachePlayerItem = ShopManager.instance.currentPlayer;
            _cacheRideItem = RideManager.instance.currentRide;
            base._OnOpenUI(o);
        }

        protected override void _OnAllUIShowed()
        {
            base._OnAllUIShowed();
            // The token image stays hidden while the shop shows until the fight HUD turns it back
            // on, and the game camera is disabled.
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(false);
            LTEventCenter.SendNotify("DISABLE_GAME_CAMERA");
        }

        void _OnRefreshItem(object o)
        {
            // Refresh requests from the chest, merge or ad flows are ignored while the shop is
            // hidden. When shown, the list is rebuilt for the tab currently displayed.
            if (!_isShowed)
            {
                return;
            }
            _GetUI<UI_Shop>().UpdateShopItems(_GetUI<UI_Shop>().showType);
        }

        void _OnClickCharactorTab()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _GetUI<UI_Shop>().UpdateShopItems(EShopItemType.PLAYER);
        }

        void _OnClickRideTab()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _GetUI<UI_Shop>().UpdateShopItems(EShopItemType.RIDE);
        }

        void _OnClickChestTab()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _GetUI<UI_Shop>().UpdateShopItems(EShopItemType.CHEST);
        }

        void _OnReward()
        {
            // Credits a fixed 20 coins after the toast, then updates the view's ad state.
            LTEventCenter.SendNotify("OPEN_TOAST_UI", "观看广告结束,增加20金币");
            GameManager.instance.AddCoin(20);
            _GetUI<UI_Shop>().WatchedAds();
        }

        void _OnClickBack()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // Coming from idle (1), the shop closes, the player and ride are re-placed with the
            // managers' current selections, and idle reopens. Any other origin goes to the dead
            // screen with 1, where the fight HUD sends 0.
            if (_cacheIndex == 1)
            {
                LTEventCenter.SendNotify("CLOSE_SHOP_UI");
                _CloseAllUI();
                LTEventCenter.SendNotifyObj("REPLACE_PLAYER", ShopManager.instance.currentPlayer);
                LTEventCenter.SendNotifyObj("REPLACE_RIDE", RideManager.instance.currentRide);
                LTEventCenter.SendNotify("OPEN_IDLE_UI");
            }
            else
            {
                _CloseAllUI();
                LTEventCenter.SendNotify("OPEN_UI_Dead", 1);
            }
        }
    }
}
