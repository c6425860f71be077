/*
 * Shows the in-run HUD: the score, a floating "+N" when a portal is passed, an energy bar with a
 * percent label, and a full-screen cover image for fades. On load it binds six events to handlers
 * that read `GameManager`, and on iPhone X it shifts the score and bar through `IOSHelper`.
 * START_GAME resets the score and energy display. START_FADEIN and START_FADEOUT work as a pair.
 * Fade-in activates the cover and brings it to opaque. Fade-out returns it to transparent and
 * deactivates it when done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;
using DG.Tweening;
using AlnoLor.Event;

namespace MainGame
{
    /// <summary>
    /// UI_Fight.
    /// </summary>
    public class UI_Fight : BaseUGUI
    {
        public UI_Fight()
        {
            _uiData.uiName = "UI_Fight";
            _uiData.pkgName = "Assets/data/ui/ui_fight.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_Fight";
        public const string CLOSE_ID = "CLOSE_UI_Fight";
        public Text text_score;
        public Text text_add;
        public Slider progress_super;
        public Text text_progress;
        public Image img_cover;

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            text_score = _uiSeeker.SeekUI<Text>("*text_score");
            text_add = _uiSeeker.SeekUI<Text>("*text_add");
            progress_super = _uiSeeker.SeekUI<Slider>("*progress_super");
            text_progress = _uiSeeker.SeekUI<Text>("*progress_super/*text_progress");
            img_cover = _uiSeeker.SeekUI<Image>("*img_cover");
            _eventContainer.BindEvent("UPDATE_SCORE", _HandleUpdateScore, false);
            _eventContainer.BindEvent("THROUGH_PORTAL", _HandleThroughPortal, false);
            _eventContainer.BindEvent("UPDATE_ENERGY", _HandleEnergyChange, false);
            _eventContainer.BindEvent("START_FADEIN", _HandleStartFadeIn, false);
            _eventContainer.BindEvent("START_FADEOUT", _HandleStartFadeOut, false);
            _eventContainer.BindEvent("START_GAME", _HandleStartGame, false);
            if (IOSHelper.CheckIsIPhoneX())
            {
                IOSHelper.MoveRectTransform(text_score.GetComponent<RectTransform>());
                IOSHelper.MoveRectTransform(progress_super.GetComponent<RectTransform>());
            }
        }

        private void _HandleStartGame()
        {
            text_score.text = GameManager.instance.scoreStr;
            _HandleEnergyChange();
        }

        private void _HandleThroughPortal(object o)
        {
            // The portal event must carry a boxed int, because any other payload makes this cast
            // throw.
            var score2Add = (int)o;
            text_add.text = "+" + score2Add;
            // The text is placed back at y -555 each time, rises to -400 over 0.3 s, then hides.
            // Repeated portals therefore restart from the same spot.
            text_add.rectTransform.anchoredPosition3D = new Vector3(0, -555, 0);
            text_add.gameObject.SetActive(true);
            text_add.rectTransform.DOAnchorPosY(-400, 0.3f).OnComplete(()=>
            {
                text_add.gameObject.SetActive(false);
            });
            text_score.text = GameManager.instance.scoreStr;
            // After the shake, the scale is set back to one in case the shake ends off-size.
            text_score.transform.DOShakeScale(0.2f, 1.0f, 10, 90, true)
                .OnComplete(() =>
                {
                    text_score.transform.localScale = Vector3.one;
                });
        }

        private void _HandleUpdateScore()
        {
            text_score.text = GameManager.instance.scoreStr;
        }

        private void _HandleEnergyChange()
        {
            // The same number drives both the bar and the label. An energy of 40 sets the bar
            // value to 40 and the label to "40%", so the slider's range must use that percent
            // scale.
            progress_super.value = GameManager.instance.energyCount;
            text_progress.text = GameManager.instance.energyCount + "%";
        }

        private void _HandleStartFadeIn() {
            // Alpha is zeroed before activation so that the fade always starts from clear, even
            // after an earlier fade left the cover opaque.
            Color col = img_cover.color;
            col.a = 0;
            img_cover.color = col;
            img_cover.gameObject.SetActive(true);
            img_cover.DOFade(1f, 0.5f);
        }

        private void _HandleStartFadeOut() {
            // Deactivating the cover only after the fade finishes lets the fade-out stay visible.
            img_cover.DOFade(0f, 0.5f).OnComplete(()=> {
                img_cover.gameObject.SetActive(false);
            });
        }
    }
}
