/*
 * A slot widget that shows one chest type and the first queued chest of that type, read from
 * ChestManager. RefreshWithData maps index 0, 1 or 2 to a chest type, sets the title, icon and
 * unlock cost once per index, then on every call re-reads the chest list and switches four panels
 * and the count and time texts by the first chest's state. Update repeats the refresh each frame
 * while a chest is cached, which keeps the countdown live. The click handlers check coins, network
 * time or ad readiness, spend coins, tell ChestManager to start, skip or force the opening, and
 * announce the change through LTEventCenter.
 */
using AlnoLor.Res;
using AlnoLor;
using AutoGen;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    class UIChestItem : MonoBehaviour
    {
        /// <summary>
        /// Colour for the count text when the count is zero or less. m_color_normal is used for any
        /// positive count.
        /// </summary>
        public Color          m_color_zero;

        public Color          m_color_normal;

        public Text           m_text_title;

        public Text           m_text_number;

        public Image          m_img_icon;

        public Text           m_text_time;

        public Text           m_text_open_coin;

        public Text           m_text_unlock_coin;

        public GameObject     m_obj_open;

        public GameObject     m_obj_unlock;

        public GameObject     m_obj_unlocking;

        public GameObject     m_obj_node;

        /// <summary>
        /// Starts at -1 so that the first RefreshWithData call with 0, 1 or 2 always runs the
        /// per-type setup.
        /// </summary>
        private int           _cacheIndex = -1;

        /// <summary>
        /// Set only by the index switch. An index outside 0..2 keeps the previous type, and on a
        /// first call that is default(EChestType).
        /// </summary>
        private EChestType    _cacheChestType;

        private List<ShopItem> _chestList;

        /// <summary>
        /// The first chest of the list, or null when the list is empty. A null here stops the
        /// per-frame refresh in Update and makes OnClickUnlock show a toast.
        /// </summary>
        private ShopItem      _cacheItem = null;

        public void RefreshWithData(int index)
        {
            // Title, icon and unlock cost depend only on the type, so they are rebuilt only when
            // the index changes.
            if (_cacheIndex != index)
            {
                _cacheIndex = index;
                switch (index)
                {
                    case 0:
                        m_text_title.text = "REGULAR BOX";
                        _cacheChestType = EChestType.NORMAL;
                        break;
                    case 1:
                        m_text_title.text = "DIAMOND BOX";
                        _cacheChestType = EChestType.MIDDLE;
                        break;
                    case 2:
                        m_text_title.text = "SUPER BOX";
                        _cacheChestType = EChestType.HIGH;
                        break;

                }
                m_img_icon.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>(ChestManager.instance.GetChestIcon(_cacheChestType));
                var boxData = ChestManager.instance.GetChestDataByType(_cacheChestType);
                m_text_unlock_coin.text = boxData.unlock_coin.ToString();
            }
            // Re-read on every call, because chests can be added or change state between frames.
            _chestList = ChestManager.instance.GetChestListByType(_cacheChestType);
            // No chest of this type: show the unlock layout with a count of 0 and the type's full
            // unlock time.
            if (_chestList.Count <= 0)
            {
                _cacheItem = null;
                m_obj_unlock.SetActive(true);
                m_obj_unlocking.SetActive(false);
                m_obj_open.SetActive(false);
                m_obj_node.SetActive(false);
                _SetNumberText(0);
                BoxStencil boxData = ChestManager.instance.GetChestDataByType(_cacheChestType);
                // unlock_time is split into hours and leftover minutes. For example, 90 gives
                // "01H30M", 120 gives "2H", 45 gives "45M", and 0 gives "0H".
                int minutes = boxData.unlock_time % 60;
                int hours = boxData.unlock_time / 60;

                if (minutes == 0)
                {
                    m_text_time.text = hours + "H";
                }
                else if (hours == 0)
                {
                    m_text_time.text = minutes + "M";
                }
                else
                {
                    m_text_time.text = string.Format("{0:00}H{1:00}M", hours, minutes);
                }
            }
            else
            {
                // Only the first chest drives the panels and the time. The others only count
                // toward the number text.
                _cacheItem = _chestList[0];
                switch (_cacheItem.chestData.state)
                {
                    // A chest that has not started shows the same layout as an empty list, but the
                    // count covers the whole list.
                    case EChestState.NO_OPEN:
                    case EChestState.NEW_GET:
                        m_obj_node.SetActive(false);
                        m_obj_unlock.SetActive(true);
                        m_obj_unlocking.SetActive(false);
                        m_obj_open.SetActive(false);
                        _SetNumberText(_chestList.Count);
                        BoxStencil boxData = ChestManager.instance.GetChestDataByType(_cacheChestType);
                        int minutes = boxData.unlock_time % 60;
                        int hours = boxData.unlock_time / 60;

                        if (minutes == 0)
                        {
                            m_text_time.text = hours + "H";
                        }
                        else if (hours == 0)
                        {
                            m_text_time.text = minutes + "M";
                        }
                        else
                        {
                            m_text_time.text = string.Format("{0:00}H{1:00}M", hours, minutes);
                        }
                        break;
                    case EChestState.OPENED:
                        m_obj_node.SetActive(true);
                        m_obj_unlock.SetActive(false);
                        m_obj_unlocking.SetActive(false);
                        m_obj_open.SetActive(true);
                        // The shown chest is left out of the count. A list of 3 whose first chest
                        // is opened shows 2.
                        _SetNumberText(_chestList.Count - 1);
                        m_text_time.text = "00:00:00";
                        break;

                    case EChestState.OPENING:
                        m_obj_node.SetActive(false);
                        m_obj_unlock.SetActive(false);
                        m_obj_unlocking.SetActive(true);
                        m_obj_open.SetActive(false);
                        _SetNumberText(_chestList.Count - 1);
                        // remainTime is shown as it is. remainCoin is the price of finishing now,
                        // the same value OnClickFastOpen charges.
                        m_text_time.text = _cacheItem.chestData.remainTime;
                        m_text_open_coin.text = _cacheItem.chestData.remainCoin.ToString();
                        break;
                }
            }

        }

        private void _SetNumberText(int count)
        {
            m_text_number.text = count.ToString();
            // Zero or negative counts get m_color_zero, for example the 0 shown for an empty list.
            m_text_number.color = count <= 0 ? m_color_zero : m_color_normal;
        }

        private void Update()
        {
            // While a chest is cached this refreshes every frame. Once the list empties,
            // _cacheItem becomes null and refreshing stops until RefreshWithData is called from
            // elsewhere.
            if (_cacheItem != null)
            {
                RefreshWithData(_cacheIndex);
            }
        }

        /// <summary>
        /// The guards run in order: a chest exists, there are enough coins, and network time is
        /// available. Coins are deducted only after all three pass, and the cost is the type's
        /// unlock_coin, not a per-chest value.
        /// </summary>
        public void OnClickUnlock()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            if (_cacheItem == null)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "There is not enough treasure chest");
                return;
            }
            var boxData = ChestManager.instance.GetChestDataByType(_cacheChestType);
            var requireCoin = boxData.unlock_coin;
            if (GameManager.instance.coinCount < requireCoin)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "NOT enough coin！");
                return;
            }

            if (!GlobalUnit.netTimeManager.isNetTimeAvailable)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "Failed to connect time server");
                return;
            }

            GameManager.instance.AddCoin(-requireCoin);
            // The coins are already taken when the opening starts, and the list refresh is then
            // requested so the slots redraw in the new state.
            ChestManager.instance.StartOpenChest(_cacheItem.chestData);
            LTEventCenter.SendNotify("REFRESH_UI_ChestList");
            GlobalUnit.analytics.LogEvent("unlock", _cacheItem.name);
        }

        public void OnClickWatchAd()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            if (!ADManager.instance.isRewardAdsLoaded)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "No Ads Avalaible");
                return;
            }

            // Audio is muted while the ad plays, and both callbacks restore it. Only the first
            // callback changes the chest.
            GlobalUnit.audioManager.MuteAudio();
            ADManager.instance.ShowRewardAds(
                () =>
                {
                    GlobalUnit.audioManager.RestoreAudio();
                    ChestManager.instance.WatchAD(_cacheItem.chestData);
                    LTEventCenter.SendNotify("REFRESH_UI_ChestList");
                    // remainMinutes is read after WatchAD, so the tip reflects the time that is
                    // left after the skip.
                    string tip = (_cacheItem.chestData.remainMinutes > 0) ? "WATCH AD SKIPED 30 MINUTES" : "WATCH AD AND YOU CAN OPEN BOX";
                    LTEventCenter.SendNotifyObj("OPEN_UI_Notice", new NoticeData() { content = tip, title = "SUCCESS" });
                    GlobalUnit.analytics.LogEvent("skip_30m", _cacheItem.name);
                },
                () =>
                {
                    GlobalUnit.audioManager.RestoreAudio();
                }
                );
        }

        public void OnClickOpen()
        {
            // Hands the cached chest to the open-chest UI as the payload of the notification.
            LTEventCenter.SendNotifyObj("OPEN_UI_OpenChest", _cacheItem);
        }

        public void OnClickFastOpen()
        {
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
            // The cost is the chest's current remainCoin, the same value shown in m_text_open_coin
            // while the chest is opening.
            int requireCoin = (int)_cacheItem.chestData.remainCoin;
            if (requireCoin > GameManager.instance.coinCount)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "NOT enough coin!");
                return;
            }
            if (!GlobalUnit.netTimeManager.isNetTimeAvailable)
            {
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "Failed to connect time server");
                return;
            }

            // After the coin and time checks pass, the coins are deducted, the chest is
            // force-opened and the open-chest UI is shown straight away.
            GameManager.instance.AddCoin(-requireCoin);
            ChestManager.instance.ForceOpen(_cacheItem.chestData);
            LTEventCenter.SendNotifyObj("OPEN_UI_OpenChest", _cacheItem);
            GlobalUnit.analytics.LogEvent("open_now", _cacheItem.name);
        }
    }
}
