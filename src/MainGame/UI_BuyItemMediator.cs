/*
 * Mediator for the purchase popup, opened with the ShopItem to buy. The buy button spends the
 * item's coin cost, unlocks and saves it, asks shop views to refresh, closes, and logs the
 * purchase. Only an open message is registered, so the popup closes only from its own buttons.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame
{
    class UI_BuyItemMediator : UIMediator
    {
        private ShopItem _cacheItem;
        public UI_BuyItemMediator()
        {

        }
        
        protected override void _OnBindUI()
        {
            _BindUI<UI_BuyItem>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_BuyItem", _OnOpenUI);
        }
        
        protected override void _OnOpenUI(object o)
        {
            _cacheItem = o as ShopItem;
            _GetUI<UI_BuyItem>().cacheItem = _cacheItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_BuyItem>().onClick_btn_ok = _OnClickBack;
            _GetUI<UI_BuyItem>().onClick_btn_buy = _OnClickBuy;

        }

        private void _OnClickBuy()
        {
            // When the popup was opened with a payload that isn't a ShopItem, the buy button does
            // nothing.
            if (_cacheItem == null)
            {
                return;
            }
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUY_COIN);
            // The cost is subtracted by adding its negative.
            GameManager.instance.AddCoin(-_cacheItem.playerConfig.cost_coin);
            ShopManager.instance.UnlockPlayer(_cacheItem, false);
            ShopManager.instance.SaveAll();
            AlnoLor.LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
            _CloseAllUI();

            MainGame.GlobalUnit.analytics.LogEvent("buy_role", _cacheItem.name);
        }

        private void _OnClickBack()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _CloseAllUI();
        }
    }

}
