/*
 * Shows a detail popup for one chest, `cacheItem`, with buttons and a timer that match the chest's
 * state. On load it finds its widgets and forwards each button click to a public Action that
 * callers assign; a null Action makes that click do nothing. `Refresh` runs before every show and
 * can be called again. It sets the title and box sprite, then chooses the visible buttons by
 * `chestData.state`. In the OPENING state it adds timers that update the remaining time and coin
 * cost and spin the tick icon. `cacheItem` must be set before showing, since `Refresh` reads it
 * with no null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;
using AlnoLor.Res;

namespace MainGame
{
    /// <summary>
    /// UI_ChestDetail.
    /// </summary>
    public class UI_ChestDetail : BaseUGUI
    {
        public UI_ChestDetail()
        {
            _uiData.uiName = "UI_ChestDetail";
            _uiData.pkgName = "Assets/data/ui/ui_chestDetail.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_ChestDetail";
        public const string CLOSE_ID = "CLOSE_UI_ChestDetail";
        public Image bg;
        public Text text_title;
        public Image img_time;
        public Text text_time;
        public Image img_tick;
        public Image img_box;
        public Button btn_start;
        public Button btn_openNow;
        public Button btn_watchAD;
        public Button btn_close;
        public Button btn_open;
        public Action onClick_btn_start;
        public Action onClick_btn_openNow;
        public Action onClick_btn_watchAD;
        public Action onClick_btn_close;
        public Action onClick_btn_open;
        /// <summary>
        /// The chest on display. `Refresh` and both timer callbacks read it on every call, so
        /// replacing it while the popup is open changes what they show.
        /// </summary>
        public ShopItem cacheItem;

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            bg = _uiSeeker.SeekUI<Image>("*bg");
            text_title = _uiSeeker.SeekUI<Text>("img_bg/*text_title");
            img_time = _uiSeeker.SeekUI<Image>("img_bg/*img_time");
            text_time = _uiSeeker.SeekUI<Text>("img_bg/*img_time/*text_time");
            img_tick = _uiSeeker.SeekUI<Image>("img_bg/*img_time/img_fixed/*img_tick");
            img_box = _uiSeeker.SeekUI<Image>("img_bg/*img_box");
            btn_start = _uiSeeker.SeekUI<Button>("img_bg/*btn_start");
            btn_openNow = _uiSeeker.SeekUI<Button>("img_bg/*btn_openNow");
            btn_watchAD = _uiSeeker.SeekUI<Button>("img_bg/*btn_watchAD");
            btn_close = _uiSeeker.SeekUI<Button>("img_bg/*btn_close");
            btn_open = _uiSeeker.SeekUI<Button>("img_bg/*btn_open");

            // Each listener reads its Action field at click time, so callers can assign or swap
            // handlers at any point after load.
            btn_start.onClick.AddListener(() =>
            {
                if (onClick_btn_start != null)
                {
                    onClick_btn_start();
                }
            });
            btn_openNow.onClick.AddListener(() =>
            {
                if (onClick_btn_openNow != null)
                {
                    onClick_btn_openNow();
                }
            });
            btn_watchAD.onClick.AddListener(() =>
            {
                if (onClick_btn_watchAD != null)
                {
                    onClick_btn_watchAD();
                }
            });
            btn_close.onClick.AddListener(() =>
            {
                if (onClick_btn_close != null)
                {
                    onClick_btn_close();
                }
            });
            btn_open.onClick.AddListener(() =>
            {
                if (onClick_btn_open != null)
                {
                    onClick_btn_open();
                }
            });
        }

        protected override void _OnPreShow()
        {
            // `Refresh` runs ahead of the base pre-show step, so the widgets already hold this
            // chest's data when that step runs.
            Refresh();
            base._OnPreShow();
        }

        public void Refresh()
        {
            text_title.text = cacheItem.name;
            // The open button is hidden on every refresh. Only `_RefreshRemainTime` reveals it,
            // once the coin cost reaches zero.
            btn_open.gameObject.SetActive(false);
            img_box.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>(cacheItem.imagePath);
            // A state with no case here changes only the title, sprite and open button, and leaves
            // the other widgets as they were.
            switch (cacheItem.chestData.state)
            {
                case EChestState.NO_OPEN:
                case EChestState.NEW_GET:
                    text_time.text = string.Empty;
                    btn_openNow.gameObject.SetActive(false);
                    btn_start.gameObject.SetActive(true);
                    // The start label shows `needTime` divided by 60 with an H suffix; for
                    // example, 120 gives "2H".
                    btn_start.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0}H", cacheItem.chestData.needTime / 60);
                    btn_watchAD.gameObject.SetActive(false);
                    img_time.gameObject.SetActive(false);
                    break;
                case EChestState.OPENING:
                    text_time.text = cacheItem.chestData.remainTime;
                    btn_openNow.gameObject.SetActive(true);
                    btn_openNow.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0}", cacheItem.chestData.remainCoin);
                    btn_start.gameObject.SetActive(false);
                    btn_watchAD.gameObject.SetActive(true);
                    img_time.gameObject.SetActive(true);
                    // The time and coin cost are re-read every 0.1 s, and the tick icon steps
                    // every 0.5 s. Both timers are added with a count of -1.
                    _AutoAddTimer(0.1f, _RefreshRemainTime, -1);
                    _AutoAddTimer(0.5f, _RotateTick, -1);
                    break;
            }

        }

        private void _RotateTick()
        {
            // Each call turns the icon 15 degrees clockwise about z. At one call per 0.5 s that is
            // 30 degrees per second, or a full turn in 12 s.
            img_tick.transform.Rotate(new Vector3(0, 0, -15f));
        }
        private void _RefreshRemainTime()
        {
            text_time.text = cacheItem.chestData.remainTime;
            // Once `remainCoin` is 0 or less, the open button replaces the watch-ad and open-now
            // buttons. Until then, only the cost label is updated.
            if (cacheItem.chestData.remainCoin <= 0)
            {
                btn_open.gameObject.SetActive(true);
                btn_watchAD.gameObject.SetActive(false);
                btn_openNow.gameObject.SetActive(false);
            }
            else
            {
                btn_openNow.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0}", cacheItem.chestData.remainCoin);
            }
        }
        
    }
}
