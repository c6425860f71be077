/*
 * Mediator for a chest's detail popup, opened with the chest's ShopItem. Its buttons start the
 * chest's countdown, open it when ready, pay coins to open it at once, or watch a reward ad. Each
 * goes through ChestManager with the cached item's chestData, then refreshes the shop or shows the
 * open-chest popup. Paying, and the notice after an ad, both need network time to be available.
 */
using UnityEngine;
using AlnoLor.UI;
using AlnoLor;

namespace MainGame
{
    public class UI_ChestDetailMediator : UIMediator
    {
        private ShopItem _cacheItem;

        public UI_ChestDetailMediator()
        {

        }

        protected override void _OnBindUI()
        {
            _BindUI<UI_ChestDetail>();
        }
        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_ChestDetail", _OnOpenUI);
            _RegistMsg("CLOSE_UI_ChestDetail", _OnCloseUI);
        }

        protected override void _OnOpenUI(object o)
        {

            _cacheItem = o as ShopItem;
            _GetUI<UI_ChestDetail>().cacheItem = _cacheItem;
            base._OnOpenUI(o);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_ChestDetail>().onClick_btn_close = _OnClickClose;
            _GetUI<UI_ChestDetail>().onClick_btn_start = _OnClickStart;
            _GetUI<UI_ChestDetail>().onClick_btn_openNow = _OnClickOpenNow;
            _GetUI<UI_ChestDetail>().onClick_btn_watchAD = _OnClickWatchAD;
            _GetUI<UI_ChestDetail>().onClick_btn_open = _OnClickOpen;
        }

        private void _OnClickOpen()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // The detail popup closes before the chest opens, and the open-chest popup gets the
            // same ShopItem.
            _CloseAllUI();
            ChestManager.instance.ForceOpen(_cacheItem.chestData);
            AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_OpenChest", _cacheItem);
        }

        private void _OnClickOpenNow()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // The popup closes first, so it is gone even when the purchase fails.
            _CloseAllUI();
            // The cast truncates, so a remainCoin of 12.9 costs 12.
            int costCoin = (int)_cacheItem.chestData.remainCoin;
            int currentCoin = GameManager.instance.coinCount;
            if (costCoin > currentCoin)
            {
                AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "NOT enough coin!");
            }
            else
            {
                //检测网络是否可用
                if (!MainGame.GlobalUnit.netTimeManager.isNetTimeAvailable)
                {
                    AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "Failed to connect time server");
                    return;
                }
                // Coins are deducted only after both the balance check and the network-time check
                // pass.
                GameManager.instance.AddCoin(-costCoin);
                ChestManager.instance.ForceOpen(_cacheItem.chestData);

                AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_OpenChest", _cacheItem);
            }
        }

        private void _OnClickWatchAD()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            if (ADManager.instance.isRewardAdsLoaded)
            {
                _CloseAllUI();
                MainGame.GlobalUnit.audioManager.MuteAudio();
                // The second callback only restores the muted audio, so it applies no reward.
                ADManager.instance.ShowRewardAds(() =>
                {
                    MainGame.GlobalUnit.audioManager.RestoreAudio();
                    // The ad's effect is applied before the network check, so without network time
                    // only the notice is skipped.
                    ChestManager.instance.WatchAD(_cacheItem.chestData);
                    AlnoLor.LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");

                    //检测网络是否可用
                    if (!MainGame.GlobalUnit.netTimeManager.isNetTimeAvailable)
                    {
                        AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "Failed to connect time server");
                        return;
                    }

                    string tips = "";
                    // remainMinutes is read after WatchAD, so the notice reflects the updated
                    // timer. Time still left gives the skip message; none left gives the
                    // ready-to-open message.
                    if (_cacheItem.chestData.remainMinutes > 0)
                    {
                        tips = "WATCH AD SKIPED 30 MINUTES";
                    }
                    else
                    {
                        tips = "WATCH AD AND YOU CAN OPEN BOX";
                    }
                    AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_Notice", new NoticeData()
                    {
                         content= tips,
                        title= "SUCCESS"
                    });
                }, () =>
                {
                    MainGame.GlobalUnit.audioManager.RestoreAudio();
                });
            }
            else
            {
                AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "No Ads Avalaible");
            }
        }


        private void _OnClickStart()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            ChestManager.instance.StartOpenChest(_cacheItem.chestData);
            // Unlike the other buttons, starting keeps the popup open and redraws it.
            _GetUI<UI_ChestDetail>().Refresh();
            AlnoLor.LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
        }

        private void _OnClickClose()
        {
            // Closing plays no button sound.
            _CloseAllUI();
        }
    }
}
