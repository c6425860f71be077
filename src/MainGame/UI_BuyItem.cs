/*
 * Purchase popup for a player item that shows its description and the current coin count against
 * its cost_coin. The buy button appears only when enough coins are held. The popup makes no
 * purchase itself: the buy and OK buttons only invoke onClick_btn_buy and onClick_btn_ok, which
 * the caller assigns along with cacheItem.
 */
using System;
using AlnoLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_BuyItem : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_BuyItem";
        public const string CLOSE_ID = "CLOSE_UI_BuyItem";

        public Image img_bg;
        public Text text_content;
        public Text text_progress;
        public Button btn_ok;
        public Button btn_buy;

        public Action onClick_btn_ok;
        public Action onClick_btn_buy;
        public ShopItem cacheItem;
        public UI_BuyItem()
        {
            _uiData.uiName = "UI_BuyItem";
            _uiData.pkgName = "Assets/data/ui/ui_buyItem.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
            text_progress = _uiSeeker.SeekUI<Text>("*img_bg/*text_progress");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            btn_buy = _uiSeeker.SeekUI<Button>("*img_bg/*btn_buy");

            // Both lambdas read their field at click time, so callbacks may be set after loading;
            // null callbacks do nothing.
            btn_ok.onClick.AddListener(() =>
            {
                if (onClick_btn_ok != null)
                    onClick_btn_ok();
            });
            btn_buy.onClick.AddListener(() =>
            {
                if (onClick_btn_buy != null)
                    onClick_btn_buy();
            });
        }
        protected override void _OnPreShow()
        {
            _SetCostData();
            base._OnPreShow();
        }

        /// <summary>
        /// A null cacheItem leaves the previous texts and button layout in place.
        /// </summary>
        private void _SetCostData()
        {
            if (cacheItem == null)
            {
                return;
            }
            _HandleDisplayPlayer();
        }
        private void _HandleDisplayPlayer()
        {
            if (cacheItem.playerConfig == null)
            {
                return;
            }
            text_content.text = cacheItem.desc;
            string format = "{0}/{1}";

            text_progress.text = string.Format(format, GameManager.instance.coinCount, cacheItem.playerConfig.cost_coin);
            // For example, 80 coins against a cost of 100 shows "80/100", hides buy and centers OK
            // at x 0. With 100 or more coins, buy appears and OK moves left to x -147.
            var canUnlock = (GameManager.instance.coinCount >= cacheItem.playerConfig.cost_coin);
            if (canUnlock)
            {
                btn_buy.gameObject.SetActive(true);
                btn_ok.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-147, -126, 0);
            }
            else
            {
                btn_buy.gameObject.SetActive(false);
                btn_ok.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -126, 0);
            }
        }
    }
}
