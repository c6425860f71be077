/*
 * Lets the player advance a shop item's unlock by watching reward ads. The item comes with the
 * open message. If a reward ad is loaded, the prompt closes and the ad plays; otherwise a toast
 * reports that no ad is available.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_WatchADMediator : UIMediator
    {
        ShopItem _cacheItem;
        protected override void _OnBindUI()
        {
            _BindUI<UI_WatchAD>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_WatchAD", _OnOpenUI);
            _RegistMsg("CLOSE_UI_WatchAD", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            _cacheItem = o as ShopItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_WatchAD>().onClick_btn_ok = _OnClickOk;
            _GetUI<UI_WatchAD>().onClick_btn_buy = _OnClickWatchAds;
        }

        void _OnClickWatchAds()
        {
            if (ADManager.instance.isRewardAdsLoaded)
            {
                _CloseAllUI();
                ADManager.instance.ShowRewardAds(() =>
                {
                    // Progress changes only inside the reward callback, one step per rewarded ad.
                    // The shop manager then receives the item and the shop list is refreshed.
                    _cacheItem.unlockProgress++;
                    ShopManager.instance.UpdateProgress(_cacheItem);
                    LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
                }, null);
            }
            else
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "No Ads Avalaible");
            }
        }

        void _OnClickOk()
        {
            _CloseAllUI();
        }
    }
}
