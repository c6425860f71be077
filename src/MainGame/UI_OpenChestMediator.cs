/*
 * Shows a chest for the shop item passed with the open message, then opens and collects it in two
 * clicks. Open rolls the rewards and applies them to coins and ride fragments, then hands the same
 * list to the view for display. Collect runs the view's collect step and closes only when that
 * step calls back.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame
{
    public class UI_OpenChestMediator : UIMediator
    {
        ShopItem _cacheItem;
        
        
        protected override void _OnBindUI()
        {
            _BindUI<UI_OpenChest>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_OpenChest", _OnOpenUI);
            _RegistMsg("CLOSE_UI_OpenChest", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {
            _cacheItem = o as ShopItem;
            _GetUI<UI_OpenChest>().cacheItem = _cacheItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_OpenChest>().onClick_btn_open = _OnClickOpen;
            _GetUI<UI_OpenChest>().onClick_btn_collect = _OnClickCollect;
        }

        void _OnClickCollect()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _GetUI<UI_OpenChest>().CollectChest(() =>
            {
                // Closing and the shop refresh wait for the view's collect callback.
                _CloseAllUI();
                LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
            });
        }

        void _OnClickOpen()
        {
            var rewards = ChestManager.instance.RealOpenChest(_cacheItem.chestData);
            foreach (var reward in rewards)
            {
                // Reward id 0 means coins; any other id is a ride whose fragment count grows by
                // the reward number.
                if (reward.id == 0)
                {
                    GameManager.instance.AddCoin(reward.number);
                }
                else
                {
                    RideManager.instance.AddFragment(reward.id, reward.number);
                    var rideData = RideManager.instance.GetRideData(reward.id);
                    // Fragments are added first. If the count now exceeds the requirement, or the
                    // ride is in the PERFECTIVE state, the ride's coin value is also paid. For
                    // example, with 10 required and 10 held, adding 2 gives 12 > 10, so coins are
                    // added.
                    if (rideData.currentCount > rideData.maxRequireCount || rideData.rideType == ERideState.PERFECTIVE)
                    {
                        GameManager.instance.AddCoin(rideData.valueCoin);
                    }
                }
            }
            // Rewards are applied before the view shows them, so the refresh broadcast sees the
            // updated totals.
            _GetUI<UI_OpenChest>().OpenChest(rewards);
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.OPEN_CHEST);
            LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
        }
    }
}
