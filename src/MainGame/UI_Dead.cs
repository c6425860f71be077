/*
 * Shows the end-of-run screen in two stages. The first is a continue panel with an ad button whose
 * progress bar drains; the second is a results panel with scores, coin rewards and the chests
 * earned. Pre-show fills the score text, refills the bar and picks the stage. If
 * `GameManager.isContinue` is already set, it goes straight to results. After showing, a timer
 * drains the bar, and at zero `SwitchToDead` runs. `SwitchToDead` credits coins and hands the
 * earned chests to `ChestManager`, so it should run once per run, because each call credits them
 * again. Both show steps are skipped when `isShopBack` is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;


namespace MainGame
{
    /// <summary>
    /// UI_Dead.
    /// </summary>
    public class UI_Dead : BaseUGUI
    {
        public UI_Dead()
        {
            _uiData.uiName = "UI_Dead";
            _uiData.pkgName = "Assets/data/ui/ui_dead.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_Dead";
        public const string CLOSE_ID = "CLOSE_UI_Dead";
        public Button img_bg;
        public GameObject panel_continue;
        public Button btn_ad;
        public Slider progress_ad;
        public Button btn_continue;
        public Text continue_text_score;
        public Text continue_text_best;
        public GameObject panel_dead;
        public Text text_score_t;
        public Text text_addcoin_score;
        public Text text_integra;
        public Text text_addcoin;
        public Image img_chest_low;
        public Image img_chest_middle;
        public Image img_chest_high;
        public Button btn_restart;
        public Button btn_rate;
        public Button btn_facebook;
        public Text normal_text_score;
        public Text normal_text_best;
        public Image img_new_score;
        public Text img_empty;
        public Button btn_get_coin;
        public Button btn_rank;
        public Button btn_shop;
        public Image img_node;
        public Action onClick_img_bg;
        public Action onClick_btn_ad;
        public Action onClick_btn_continue;
        public Action onClick_btn_restart;
        public Action onClick_btn_rate;
        public Action onClick_btn_facebook;
        public Action onClick_btn_get_coin;
        public Action onClick_btn_rank;
        public Action onClick_btn_shop;
        /// <summary>
        /// The bar loses 0.2 per second, so it drains from 1 to 0 in 5 seconds.
        /// </summary>
        const float DECREASE_SPEED = 0.2f;
        /// <summary>
        /// When true, pre-show and show leave the screen as it was. Callers set this when returning
        /// from the shop, so that scores are not re-filled, the bar is not refilled and the drain
        /// timer is not added again.
        /// </summary>
        public bool isShopBack = false;

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_bg = _uiSeeker.SeekUI<Button>("*img_bg");
            panel_continue = _uiSeeker.SeekUI<GameObject>("*panel_continue");
            btn_ad = _uiSeeker.SeekUI<Button>("*panel_continue/*btn_ad");
            progress_ad = _uiSeeker.SeekUI<Slider>("*panel_continue/*btn_ad/*progress_ad");
            btn_continue = _uiSeeker.SeekUI<Button>("*panel_continue/*btn_continue");
            continue_text_score = _uiSeeker.SeekUI<Text>("*panel_continue/*continue_text_score");
            continue_text_best = _uiSeeker.SeekUI<Text>("*panel_continue/*continue_text_best");
            panel_dead = _uiSeeker.SeekUI<GameObject>("*panel_dead");
            text_score_t = _uiSeeker.SeekUI<Text>("*panel_dead/img_score/*text_score_t");
            text_addcoin_score = _uiSeeker.SeekUI<Text>("*panel_dead/img_score/*text_addcoin_score");
            text_integra = _uiSeeker.SeekUI<Text>("*panel_dead/img_token/*text_integra");
            text_addcoin = _uiSeeker.SeekUI<Text>("*panel_dead/img_token/*text_addcoin");
            img_chest_low = _uiSeeker.SeekUI<Image>("*panel_dead/panel_chest/*img_chest_low");
            img_chest_middle = _uiSeeker.SeekUI<Image>("*panel_dead/panel_chest/*img_chest_middle");
            img_chest_high = _uiSeeker.SeekUI<Image>("*panel_dead/panel_chest/*img_chest_high");
            btn_restart = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_restart");
            btn_rate = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_rate");
            btn_facebook = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_facebook");
            normal_text_score = _uiSeeker.SeekUI<Text>("*panel_dead/normalScore/*normal_text_score");
            normal_text_best = _uiSeeker.SeekUI<Text>("*panel_dead/normalScore/*normal_text_best");
            img_new_score = _uiSeeker.SeekUI<Image>("*panel_dead/normalScore/*img_new_score");
            img_empty = _uiSeeker.SeekUI<Text>("*panel_dead/*img_empty");
            btn_get_coin = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_get_coin");
            btn_rank = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_rank");
            btn_shop = _uiSeeker.SeekUI<Button>("*panel_dead/*btn_shop");
            img_node = _uiSeeker.SeekUI<Image>("*panel_dead/*btn_shop/*img_node");

            // `img_bg` is a Button, so taps on the background go to `onClick_img_bg`.
            img_bg.onClick.AddListener(() =>
            {
                if (onClick_img_bg != null)
                {
                    onClick_img_bg();
                }

            });
            btn_ad.onClick.AddListener(() =>
            {
                if (onClick_btn_ad != null)
                {
                    onClick_btn_ad();
                }
            });
            btn_continue.onClick.AddListener(() =>
            {
                if (onClick_btn_continue != null)
                {
                    onClick_btn_continue();
                }
            });
            btn_restart.onClick.AddListener(() =>
            {
                if (onClick_btn_restart != null)
                {
                    onClick_btn_restart();
                }
            });
            btn_rate.onClick.AddListener(() =>
            {
                if (onClick_btn_rate != null)
                {
                    onClick_btn_rate();
                }
            });
            btn_facebook.onClick.AddListener(() =>
            {
                if (onClick_btn_facebook != null)
                {
                    onClick_btn_facebook();
                }
            });
            btn_get_coin.onClick.AddListener(() =>
            {
                if (onClick_btn_get_coin != null)
                {
                    onClick_btn_get_coin();
                }
            });
            btn_rank.onClick.AddListener(() =>
            {
                if (onClick_btn_rank != null)
                {
                    onClick_btn_rank();
                }
            });
            btn_shop.onClick.AddListener(() =>
            {
                if (onClick_btn_shop != null)
                {
                    onClick_btn_shop();
                }
            });


        }

        protected override void _OnPreShow()
        {
            if (!isShopBack)
            {
                continue_text_score.text = GameManager.instance.scoreStr;
                continue_text_best.text = GameManager.instance.selfTopScoreStr;
                normal_text_score.text = GameManager.instance.scoreStr;
                normal_text_best.text = GameManager.instance.selfTopScoreStr;
                // The bar starts full on every fresh show, which gives the player the full 5
                // seconds.
                progress_ad.value = 1.0f;
                if (GameManager.instance.isContinue)
                {
                    SwitchToDead();
                }
                else
                {
                    panel_continue.SetActive(true);
                    panel_dead.SetActive(false);
                }
                btn_ad.gameObject.SetActive(!GameManager.instance.isContinue);
            }
            base._OnPreShow();
        }

        protected override void _OnShowed()
        {
            base._OnShowed();
            if (!isShopBack)
            {
                // With an interval of 0, the callback is added for every tick. `_AutoDecrease`
                // scales its step by `Time.deltaTime`, so the drain rate does not depend on frame
                // rate.
                _AutoAddTimer(0, _AutoDecrease, -1);
            }
        }

        private void _AutoDecrease()
        {
            // `btn_ad` sits under `panel_continue`. Once `SwitchToDead` hides that panel, or the
            // button itself is hidden, the timer does nothing. This stops `SwitchToDead` from
            // being called again on later ticks.
            if (!btn_ad.gameObject.activeInHierarchy)
            {
                return;
            }

            // At 60 fps, `deltaTime` is about 0.0167, so each frame takes off about 0.0033.
            progress_ad.value -= DECREASE_SPEED * Time.deltaTime;
            if (progress_ad.value <= 0)
            {
                SwitchToDead();
            }
        }

        public void SwitchToDead()
        {
            ADManager.instance.LoadAllUnloadAds();
            // The `>=` comparison means a score that ties the best also counts as a new best.
            bool isNewBest = GameManager.instance.score >= GameManager.instance.selfTopScore;
            img_new_score.gameObject.SetActive(isNewBest);
            if (isNewBest)
                GlobalUnit.audioManager.PlayOneShot(AudioIDs.NEW_SCORE);
            text_score_t.text = GameManager.instance.scoreStr;

            // Whole score points become coins; a score of 123.7 gives 123.
            int scoreCoin = Mathf.FloorToInt(GameManager.instance.score);
            text_addcoin_score.text = scoreCoin.ToString();
            int scoreToken = GameManager.instance.tokenCount;
            // One coin is given per 10 tokens, rounded down; 37 tokens give 3.
            int additionCoin = Mathf.FloorToInt(scoreToken * 1.0f / 10);

            text_integra.text = scoreToken + string.Empty;
            text_addcoin.text = additionCoin + string.Empty;
            // With the examples above, 126 coins are credited in a single call.
            GameManager.instance.AddCoin(additionCoin + scoreCoin);

            panel_continue.SetActive(false);
            panel_dead.SetActive(true);
            // Each chest is registered with `ChestManager` and counted by type. A type other than
            // the three listed is still registered, but it is not counted or displayed.
            List<EChestType> getChests = GameManager.instance.chestList;
            int normalCount = 0, middleCount = 0, highCount = 0;
            foreach (var chest in getChests)
            {
                ChestManager.instance.AddChest(chest);
                switch (chest)
                {
                    case EChestType.HIGH:
                        highCount++;
                        break;
                    case EChestType.MIDDLE:
                        middleCount++;
                        break;
                    case EChestType.NORMAL:
                        normalCount++;
                        break;
                }
            }
            _SetChestCount(img_chest_low, normalCount, EChestType.NORMAL);
            _SetChestCount(img_chest_middle, middleCount, EChestType.MIDDLE);
            _SetChestCount(img_chest_high, highCount, EChestType.HIGH);
            // The empty notice appears only when none of the three counted types were earned.
            img_empty.gameObject.SetActive(normalCount == 0 && middleCount == 0 && highCount == 0);
        }

        /// <summary>
        /// Hides the slot when `count` is 0. Otherwise it writes the count, with a trailing space,
        /// into child 0's Text and loads the tier icon synchronously into child 1's Image. The slot
        /// prefab must keep that child order.
        /// </summary>
        private void _SetChestCount(Image parent, int count, EChestType chestLevel)
        {
            if (count == 0)
            {
                parent.gameObject.SetActive(false);
                return;
            }
            parent.transform.GetChild(0).GetComponent<Text>().text = count + " ";
            parent.transform.GetChild(1).GetComponent<Image>().sprite = AlnoLor.Res.LTABLoader.instance.LoadDataImmediate<Sprite>(ChestManager.instance.GetChestIcon(chestLevel));
            parent.gameObject.SetActive(true);
        }

        


    }
}
