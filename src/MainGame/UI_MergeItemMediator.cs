/*
 * Shows the merge prompt for a shop item passed with the open message and, on merge, combines its
 * ride and announces the result. The item is kept in a field and also handed to the view before
 * the base open. The view and the merge click therefore read the same item.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_MergeItemMediator : UIMediator
    {
        ShopItem _cacheItem;
        protected override void _OnBindUI()
        {
            _BindUI<UI_MergeItem>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_MergeItem", _OnOpenUI);
            _RegistMsg("CLOSE_UI_MergeItem", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            // A payload that is not a ShopItem leaves both references null, and the merge click
            // then does nothing.
            _cacheItem = o as ShopItem;
            _GetUI<UI_MergeItem>().cacheItem = _cacheItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_MergeItem>().onClick_btn_ok = _OnClickOk;
            _GetUI<UI_MergeItem>().onClick_btn_megre = _OnClickMerge;
        }

        void _OnClickMerge()
        {
            if (_cacheItem == null)
            {
                return;
            }
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.MERGE_RIDE);
            // The merge happens before the result view opens with the same ride data and before
            // the shop is asked to refresh. This view closes last.
            RideManager.instance.MergeRide(_cacheItem.rideData);
            LTEventCenter.SendNotifyObj("OPEN_UI_MergeRide", _cacheItem.rideData);
            LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
            _CloseAllUI();
        }

        void _OnClickOk()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _CloseAllUI();
        }
    }
}
