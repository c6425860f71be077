/*
 * Mediator for the game-over screen, opened with an int and shown together with the coin bar. Its
 * buttons restart, revive through a rewarded ad, earn coins through an ad, open the shop,
 * leaderboard or store page, or switch the view's panel. Revive and restart both close the screen
 * and drive the game through LTEventCenter notifications.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame
{
    class UI_DeadMediator : UIMediator
    {
        private const string FACEBOOK_LINK = "https://www.facebook.com/ExampleStudio/";
        private const string TWITTER_LINK = "https://twitter.com/examplestudio";
        private const string INSTAGRAM_LINK = "https://www.instagram.com/examplestudio/";

        public UI_DeadMediator()
        {
          
        }

        /// <summary>
        /// The coin bar is bound to this mediator, so it opens and closes with the game-over view.
        /// </summary>
        protected override void _OnBindUI()
        {
            _BindUI<UI_Dead>();
        
            _BindUI<UI_Coin>();
        }
     


        protected override void _OnRegistMsg()
        {
            // Only an open message is registered; the screen is closed by its own buttons.
            _RegistMsg("OPEN_UI_Dead", _OnOpenUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Dead>().onClick_btn_restart = _OnClickAgain;
            _GetUI<UI_Dead>().onClick_btn_ad = _OnClickWatchAD;
            _GetUI<UI_Dead>().onClick_btn_facebook = _OnClickFacebook;
            _GetUI<UI_Dead>().onClick_btn_rate = _OnClickRate;
            _GetUI<UI_Dead>().onClick_btn_continue = _OnClickContinue;
            _GetUI<UI_Dead>().onClick_btn_get_coin = _OnClickGetCoin;
            _GetUI<UI_Dead>().onClick_btn_rank = _OnClickRank;
            _GetUI<UI_Dead>().onClick_btn_shop = _OnClickShop;
        }

        protected override void _OnOpenUI(object o)
        {
            // Payload 1 sets isShopBack and any other int clears it; a non-int throws. The
            // game-over sound plays only when isShopBack is cleared.
            _GetUI<UI_Dead>().isShopBack = (int)o == 1;
            base._OnOpenUI(o);
        }

        protected override void _OnAllUIShowed()
        {
            base._OnAllUIShowed();
            //代币不要显示
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(false);
            //如果是游戏死亡则播放GameOver的音效
            if (!_GetUI<UI_Dead>().isShopBack)
            {
                MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.GAME_OVER);
            }
        }
        private void _OnClickShop()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _CloseAllUI();
            // The shop is opened with 2 after this screen closes.
            AlnoLor.LTEventCenter.SendNotify("OPEN_SHOP_UI", 2);
        }

        private void _OnClickRank()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // When ShowLeaderBoard returns false, a toast is shown instead.
            if (!GameServiceHelper.instance.ShowLeaderBoard())
            {
                AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "unconnect game service");
            }
        }

        private void _OnClickGetCoin()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            //是否有广告可以弹出
            if (ADManager.instance.isRewardAdsLoaded)
            {
                MainGame.GlobalUnit.analytics.LogEvent("click_add_coin");
                MainGame.GlobalUnit.audioManager.MuteAudio();
                // A rewarded view adds 5 coins; the other callback only restores the muted audio.
                ADManager.instance.ShowRewardAds(() =>
                {
                    MainGame.GlobalUnit.audioManager.RestoreAudio();
                    GameManager.instance.AddCoin(5);
                    MainGame.GlobalUnit.analytics.LogEvent("add_coin_success");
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

        private void _OnClickContinue()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            _GetUI<UI_Dead>().SwitchToDead();
        }

   

        private void _OnClickRate()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            GameServiceHelper.instance.GoToMarket();
        }

        private void _OnClickFacebook()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // Opens the page through the system URL handler.
            Application.OpenURL(FACEBOOK_LINK);
        }

        private void _OnClickTwitter()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            Application.OpenURL(TWITTER_LINK);
        }

        private void _OnClickInstagram()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            Application.OpenURL(INSTAGRAM_LINK);
        }


        private void _OnClickWatchAD()
        {
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // The revive click is logged before ads are checked, so it is counted even when no ad
            // is available.
            MainGame.GlobalUnit.analytics.LogEvent("Revive");
            //是否有广告可以弹出
            if (ADManager.instance.isRewardAdsLoaded)
            {
                MainGame.GlobalUnit.audioManager.MuteAudio();
               
                // A rewarded view revives through _RewardReplay; the other callback goes to
                // _SkipRewardAds.
                ADManager.instance.ShowRewardAds(() =>
                {
                    MainGame.GlobalUnit.audioManager.RestoreAudio();
                    _RewardReplay();
                }, () =>
                {
                    MainGame.GlobalUnit.audioManager.RestoreAudio();
                    _SkipRewardAds();
                });
            }
            else
            {
                AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "No Ads Avalaible");
            }
        }

        private void _SkipRewardAds()
        {
            AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "You can't get a reward for skipping video");
            // Sets the ad progress bar to 1 and leaves the screen open.
            _GetUI<UI_Dead>().progress_ad.value = 1;
        }

        private void _RewardReplay()
        {
            Debug.Log("检测到广告播放完成,复活角色继续游戏");
            _CloseAllUI();
            // The fight view opens before CONTINUE_GAME is sent.
            AlnoLor.LTEventCenter.SendNotify("OPEN_UI_Fight");

            AlnoLor.LTEventCenter.SendNotify("CONTINUE_GAME");

            // REWARD_REPLAY goes out through a 0.1 timer, so it is never delivered in the same
            // call as CONTINUE_GAME.
            LTTimeManager.instance.AddTimer(0.1f, () =>
            {
                AlnoLor.LTEventCenter.SendNotify("REWARD_REPLAY");
            }, 1);

            MainGame.GlobalUnit.analytics.LogEvent("Revice_succeed");
        }


        private void _OnClickAgain()
        {
            // Gameover is logged only when isContinue is false.
            if (!GameManager.instance.isContinue)
            {
                MainGame.GlobalUnit.analytics.LogEvent("Gameover");
            }
      
            MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            //点击重播之后,需要把自动广告给设置回来,不然会出现bug
            GameManager.instance.ForceWatchAd();
            _CloseAllUI();
            // The idle view opens and RESET_GAME is sent before the current player and ride are
            // re-sent, so the replacements come after the reset.
            AlnoLor.LTEventCenter.SendNotify("OPEN_IDLE_UI");
            AlnoLor.LTEventCenter.SendNotify("RESET_GAME");
            AlnoLor.LTEventCenter.SendNotifyObj("REPLACE_PLAYER", ShopManager.instance.currentPlayer);
            AlnoLor.LTEventCenter.SendNotifyObj("REPLACE_RIDE", RideManager.instance.currentRide);
        }
    }
}
