/*
 * A cell that shows one chest reward as an icon plus a number. Id 0 means coins and loads the gold
 * icon, and any other id is looked up as a ride through RideManager to get its icon. ChangeToCoin
 * later turns a ride cell into its coin value.
 */
using AlnoLor.Res;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    class UIRewardItem : MonoBehaviour
    {
        public Text           m_count;

        public Image          m_icon;

        public ChestReward    rewardData;

        private RideData      _cacheRideData;

        public void Refresh(ChestReward reward)
        {
            rewardData = reward;
            if (reward.id == 0)
            {
                m_icon.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>("Assets/data/ui/[ui_top]/icon_jinbi.png");
                m_count.text = reward.number + string.Empty;
            }
            else
            {
                // Cached only on this branch, so a coin reward leaves the previous ride data in
                // place.
                _cacheRideData = RideManager.instance.GetRideData(rewardData.id);
                if (_cacheRideData != null)
                {
                    m_icon.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>(_cacheRideData.iconPath);
                }
                else
                {
                    // For an unknown ride id the sprite is cleared, but the count is still shown.
                    m_icon.sprite = null;
                }
                m_count.text = reward.number + string.Empty;
            }
        }

        public void ChangeToCoin()                                          //exchange a ride item into coin
        {
            // Reads _cacheRideData from the last Refresh that took the ride branch.
            m_count.text = _cacheRideData.valueCoin + string.Empty;
            m_icon.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>("Assets/data/ui/[ui_top]/icon_jinbi.png");
        }
    }
}
