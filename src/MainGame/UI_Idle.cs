/*
 * Builds the idle screen. On load it finds its widgets by path and routes each of the nine buttons
 * to a matching public callback, and when IOSHelper.CheckIsIPhoneX is true it shifts two elements.
 * Before each show it reloads the FACEBOOK flag from local data and refreshes the red dots, music
 * buttons, coins, the no-ads button and the scores from the game's managers. After showing, a
 * timer flips the hint text on and off.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace MainGame
{
    public class UI_Idle : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_Idle";
        public const string CLOSE_ID = "CLOSE_UI_Idle";
        public EventTrigger img_bg;
        public Text text_best;
        public Text text_hint;
        public Button btn_noads;
        public Button btn_rank;
        public Button btn_shop;
        public Image img_node;
        public Button btn_set;
        public Image img_set_node;
        public GameObject set_panel;
        public Button btn_music_on;
        public Button btn_music_off;
        public Button btn_restore;
        public Button btn_facebook;
        public Image img_facebook_node;
        public Button btn_chest;
        public Image img_chest_node;
        public Image img_coin;
        public Text text_coin;
        public GameObject img_title2;
        public Text text_top;

        public Action onClick_btn_noads;
        public Action onClick_btn_rank;
        public Action onClick_btn_shop;
        public Action onClick_btn_set;
        public Action onClick_btn_music_on;
        public Action onClick_btn_music_off;
        public Action onClick_btn_restore;
        public Action onClick_btn_facebook;
        public Action onClick_btn_chest;
        /// <summary>
        /// Cached from local key FACEBOOK in _OnPreShow. While it is false, UpdateFacebookRedNode
        /// shows the red dots.
        /// </summary>
        public bool isFacebookWatched;

        public UI_Idle() {
            _uiData.uiName = "UI_Idle";
            _uiData.pkgName = "Assets/data/ui/ui_idle.prefab";
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            // Each path must match the prefab hierarchy. For example, btn_music_on sits under
            // btns/set_panel, so moving or renaming a node in the prefab breaks its lookup here.
            img_bg = _uiSeeker.SeekUI<EventTrigger>("*img_bg");
            text_best = _uiSeeker.SeekUI<Text>("*text_best");
            text_hint = _uiSeeker.SeekUI<Text>("*text_hint");
            btn_noads = _uiSeeker.SeekUI<Button>("*btn_noads");
            btn_rank = _uiSeeker.SeekUI<Button>("btns/*btn_rank");
            btn_shop = _uiSeeker.SeekUI<Button>("btns/*btn_shop");
            img_node = _uiSeeker.SeekUI<Image>("btns/*btn_shop/*img_node");
            btn_set = _uiSeeker.SeekUI<Button>("btns/*btn_set");
            img_set_node = _uiSeeker.SeekUI<Image>("btns/*btn_set/*img_set_node");
            set_panel = _uiSeeker.SeekUI<GameObject>("btns/*set_panel");
            btn_music_on = _uiSeeker.SeekUI<Button>("btns/*set_panel/*btn_music_on");
            btn_music_off = _uiSeeker.SeekUI<Button>("btns/*set_panel/*btn_music_off");
            btn_restore = _uiSeeker.SeekUI<Button>("btns/*set_panel/*btn_restore");
            btn_facebook = _uiSeeker.SeekUI<Button>("btns/*set_panel/*btn_facebook");
            img_facebook_node = _uiSeeker.SeekUI<Image>("btns/*set_panel/*btn_facebook/*img_facebook_node");
            btn_chest = _uiSeeker.SeekUI<Button>("btns/*btn_chest");
            img_chest_node = _uiSeeker.SeekUI<Image>("btns/*btn_chest/*img_chest_node");
            img_coin = _uiSeeker.SeekUI<Image>("*img_coin");
            text_coin = _uiSeeker.SeekUI<Text>("*img_coin/*text_coin");
            img_title2 = _uiSeeker.SeekUI<GameObject>("*img_title2");
            text_top = _uiSeeker.SeekUI<Text>("*text_top");


            // Every button uses the same pattern: the listener reads its Action at click time.
            // Handlers can therefore be assigned or replaced after loading, and a null handler
            // makes the click a no-op.
            btn_noads.onClick.AddListener(delegate ()
            {
				if (onClick_btn_noads != null)
				{
					onClick_btn_noads.Invoke();
				}
			}
			);
            btn_rank.onClick.AddListener(delegate ()
            {
				if (onClick_btn_rank != null)
				{
					onClick_btn_rank.Invoke();
				}
			}
			);
            btn_shop.onClick.AddListener(delegate ()
            {
				if (onClick_btn_shop != null)
				{
					onClick_btn_shop.Invoke();
				}
			}
			);
            btn_set.onClick.AddListener(delegate ()
            {
				if (onClick_btn_set != null)
				{
					onClick_btn_set.Invoke();
				}
			}
			);
            btn_music_on.onClick.AddListener(delegate ()
            {
				if (onClick_btn_music_on != null)
				{
					onClick_btn_music_on.Invoke();
				}
			}
			);
            btn_music_off.onClick.AddListener(delegate ()
            {
				if (onClick_btn_music_off != null)
				{
					onClick_btn_music_off.Invoke();
				}
			}
			);
            btn_restore.onClick.AddListener(delegate ()
            {
				if (onClick_btn_restore != null)
				{
					onClick_btn_restore.Invoke();
				}
			}
			);
            btn_facebook.onClick.AddListener(delegate ()
            {
				if (onClick_btn_facebook != null)
				{
					onClick_btn_facebook.Invoke();
				}
			}
			);
            btn_chest.onClick.AddListener(delegate ()
            {
				if (onClick_btn_chest != null)
				{
					onClick_btn_chest.Invoke();
				}
			}
			);

            // Only btn_noads and img_coin are moved, and only when CheckIsIPhoneX returns true.
            if (IOSHelper.CheckIsIPhoneX())
            {
                IOSHelper.MoveRectTransform(btn_noads.GetComponent<RectTransform>());
                IOSHelper.MoveRectTransform(img_coin.GetComponent<RectTransform>());
            }
        }

        protected override void _OnPreShow()
        {
            // This must be read before UpdateFacebookRedNode below, which uses the value. A
            // missing key counts as false, so the dots show.
            isFacebookWatched = AlnoLor.Utils.LocalData.instance.GetBool("FACEBOOK", false);
            base._OnPreShow();
            UpdateFacebookRedNode();
            // The settings panel starts closed on each show, whatever state it was left in.
            set_panel.SetActive(false);
            UpdateMusicBtn();
            UpdateRedNode();
            UpdateCoin();
            UpdateNoAds();
            UpdateTopScoreDisplay();
        }

        public void UpdateTopScoreDisplay()
        {
            text_best.text = GameManager.instance.selfTopScoreStr;
            text_top.text = GameManager.instance.topScoreStr;
        }
        
        public void UpdateFacebookRedNode()
        {
            // One flag drives both dots, on btn_facebook inside the settings panel and on btn_set.
            // The hint therefore stays visible while the panel is closed.
            img_facebook_node.gameObject.SetActive(!isFacebookWatched);
            img_set_node.gameObject.SetActive(!isFacebookWatched);
        }

        public void UpdateNoAds()
        {
            // The no-ads button hides once ADManager reports that ads are removed.
            btn_noads.gameObject.SetActive(!ADManager.instance.isRemovedAds);
        }

        public void UpdateCoin()
        {
            text_coin.text = GameManager.instance.coinStr;
        }
        protected override void _OnShowed()
        {
            base._OnShowed();
            text_hint.gameObject.SetActive(true);
            // The hint is made visible first so the blinking starts from shown. _UpdateHint flips
            // it each time this timer fires.
            _AutoAddTimer(1f, _UpdateHint, -1);
        }

        private void _UpdateHint()
        {
            // The toggle works from the text's own activeSelf, so the blink phase depends only on
            // how many times the timer has fired.
            text_hint.gameObject.SetActive(!text_hint.gameObject.activeSelf);
        }
        public void UpdateRedNode()
        {
            img_node.gameObject.SetActive(ShopManager.instance.hasNew);
        }
        public void UpdateMusicBtn()
        {
            // The buttons are inverted: with music on, only btn_music_off is visible, and with
            // music off, only btn_music_on is. Exactly one of them shows.
            btn_music_off.gameObject.SetActive(GameManager.instance.isMusicOn);
            btn_music_on.gameObject.SetActive(!GameManager.instance.isMusicOn);
        }
    }
}
