/*
 * Shows the daily sign-in reward, applies it on OK, saves progress and then moves on to the guide
 * screen.
 */
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_SignMediator : UIMediator
    {
        protected override void _OnBindUI()
        {
            _BindUI<UI_Sign>();
        }

        protected override void _OnRegistMsg()
        {
            _RegistMsg("OPEN_UI_Sign", _OnOpenUI);
            _RegistMsg("CLOSE_UI_Sign", _OnCloseUI);
        }

        protected override void _OnBindUIEvent()
        {
            base._OnBindUIEvent();
            _GetUI<UI_Sign>().onClick_btn_ok = _OnClickOk;
        }

        void _OnClickOk()
        {
            var data = GlobalUnit.signManager.GetCurrentSignDay();
            // Day 5 and above unlock the sign-in player. Earlier days pay coins from coinArray at
            // index signDay - 1, so day 1 reads index 0 and day 4 reads index 3.
            if (data.signDay >= 5)
            {
                ShopManager.instance.UnlockSignPlayer();
            }
            else
            {
                GameManager.instance.AddCoin(GlobalUnit.signManager.coinArray[data.signDay - 1]);
            }
            GlobalUnit.analytics.LogEvent("Day_" + data.signDay + "_check_in");
            // Sign progress is saved after the reward is granted and logged, and before the guide
            // screen is requested.
            GlobalUnit.signManager.SaveData();
            LTEventCenter.SendNotify("OPEN_UI_Guide");
            _CloseAllUI();
        }

    }
}
