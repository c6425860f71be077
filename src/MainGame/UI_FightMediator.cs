/*
 * Drives the in-run HUD, which is built from the fight and coin views. It opens on a broadcast
 * message and switches to the game music once both views show. It toggles parts of the HUD as
 * reward and ride phases begin and end, and on game over it hands control to the dead screen.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    class UI_FightMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_Fight>();
            _BindUI<UI_Coin>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_Fight", _OnOpenUI);
            _RegistMsg("GAME_OVER", _HandleGameOver);
            _RegistMsg("REWARD_RIDE_ENTER", _HandleRideEnter);
            _RegistMsg("REWARD_ENTER", _HandleRewardEnter);
            _RegistMsg("REWARD_EXIT", _HandleRewardExit);
        }

        protected override void _OnAllUIShowed()
        {
            base._OnAllUIShowed();
            // The token image is switched on each time the HUD shows, so the shop hiding it
            // earlier does not carry into a run.
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(true);
            GlobalUnit.audioManager.StopAudio(AudioIDs.DEAD_BG);
            GlobalUnit.audioManager.PlayAudio(AudioIDs.GAME_BG);
        }


        void _HandleGameOver(object o)
        {
            // During the guide run, a game over leaves the HUD open, keeps the music playing and
            // does not open the dead screen.
            if (GameManager.instance.isGuide)
            {
                return;
            }
            GlobalUnit.audioManager.StopAudio(AudioIDs.GAME_BG);
            // This mediator's views close first. Then the checkpoint view is asked to close and
            // the dead view to open with 0. The shop's back button sends 1 to the same message.
            _CloseAllUI();
            LTEventCenter.SendNotify("CLOSE_UI_Checkpoint");
            LTEventCenter.SendNotify("OPEN_UI_Dead", 0);
        }

        void _HandleRewardExit(object o)
        {
            // Reward exit restores the coin, token and score, but leaves the super progress bar as
            // it is.
            _GetUI<UI_Coin>().img_coin.gameObject.SetActive(true);
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(true);
            _GetUI<UI_Fight>().text_score.gameObject.SetActive(true);
        }


        void _HandleRewardEnter()
        {
            // Reward entry brings back the coins and the super progress bar but not the score,
            // which stays hidden if a ride entry hid it.
            _GetUI<UI_Coin>().img_coin.gameObject.SetActive(true);
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(true);
            _GetUI<UI_Fight>().progress_super.gameObject.SetActive(true);
        }

        void _HandleRideEnter()
        {
            // Ride entry hides all four HUD parts; reward entry and reward exit each bring back a
            // different subset.
            _GetUI<UI_Coin>().img_coin.gameObject.SetActive(false);
            _GetUI<UI_Coin>().img_token.gameObject.SetActive(false);
            _GetUI<UI_Fight>().progress_super.gameObject.SetActive(false);
            _GetUI<UI_Fight>().text_score.gameObject.SetActive(false);
        }
    }
}
