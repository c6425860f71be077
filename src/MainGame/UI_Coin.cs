/*
 * Shows the player's coin and token counts, read from `GameManager`. On load it binds handlers to
 * the UPDATE_COIN, UPDATE_TOKEN and START_GAME events. On iPhone X it also shifts both panels
 * through `IOSHelper`. Each show re-reads both values before the base pre-show step. Coin changes
 * get a shake animation; token changes just update the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;

using AlnoLor.Event;
using DG.Tweening;
namespace MainGame
{
    /// <summary>
    /// UI_Coin.
    /// </summary>
    public class UI_Coin : BaseUGUI
    {
        public UI_Coin()
        {
            _uiData.uiName = "UI_Coin";
            _uiData.pkgName = "Assets/data/ui/ui_coin.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_Coin";
        public const string CLOSE_ID = "CLOSE_UI_Coin";
        public Image img_coin;
        public Text text_coin;
        public Image icon_coin;
        public Image img_token;
        public Text text_token;

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_coin = _uiSeeker.SeekUI<Image>("*img_coin");
            text_coin = _uiSeeker.SeekUI<Text>("*img_coin/*text_coin");
            icon_coin = _uiSeeker.SeekUI<Image>("*img_coin/*icon_coin");
            img_token = _uiSeeker.SeekUI<Image>("*img_token");
            text_token = _uiSeeker.SeekUI<Text>("*img_token/*text_token");

            _eventContainer.BindEvent("UPDATE_COIN", _HandleCoinChange, false);
            _eventContainer.BindEvent("UPDATE_TOKEN", _HandleTokenChange, false);
            _eventContainer.BindEvent("START_GAME", _HandleGameStart, false);
            if (IOSHelper.CheckIsIPhoneX())
            {
                IOSHelper.MoveRectTransform(img_coin.GetComponent<RectTransform>());
                IOSHelper.MoveRectTransform(img_token.GetComponent<RectTransform>());
            }
        }

        protected override void _OnPreShow()
        {
            text_coin.text = GameManager.instance.coinStr;
            // This reuses the token handler, which also resets the token text's scale to one.
            _HandleTokenChange();
            base._OnPreShow();
        }

        private void _HandleGameStart()
        {
            // Appending `String.Empty` turns the int count into its text form.
            text_token.text = GameManager.instance.tokenCount + String.Empty;
            text_coin.text = GameManager.instance.coinStr;
        }

        private void _HandleTokenChange()
        {
            text_token.rectTransform.localScale = Vector3.one;
            text_token.text = GameManager.instance.tokenCount + String.Empty;
        }

        private void _HandleCoinChange()
        {
            text_coin.text = GameManager.instance.coinStr;
            // The coin text shakes for 0.2 s with strength 1, vibrato 10, randomness 90 and
            // snapping on. The completion callback sets the scale back to one, because a shake can
            // end off-size. It also re-reads `coinStr`, so a change made during the shake is still
            // shown.
            text_coin.rectTransform.DOShakeScale(0.2f, 1.0f, 10, 90, true)
                .OnComplete(() =>
                {
                    text_coin.rectTransform.localScale = Vector3.one;
                    text_coin.text = GameManager.instance.coinStr;
                })
                .Play();
        }
    }
}
