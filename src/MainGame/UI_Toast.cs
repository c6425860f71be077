/*
 * A toast layer with sort order 100. It slides its background in from x 1000 to 0 and back out,
 * each in 0.2 seconds. ShakeAnim reruns the pre-show callback and shakes the scale when a new
 * prompt arrives while the toast is showing.
 */
using AlnoLor.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_Toast : BaseUGUI
    {
        #region ---------properties-----------

        public Image          img_bg;
        public Text           text_content;

        private const float   HIDE_X = 1000f;
        #endregion

        public UI_Toast()
        {
            _uiData.uiName = "UI_Toast";
            _uiData.pkgName = "Assets/data/ui/ui_toast.prefab";
            _uiData.sortOrder = 100;
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
        }
       
        protected override void _PlayEnterAnim()
        {
            img_bg.rectTransform.anchoredPosition3D = new Vector3(HIDE_X, 0, 0);                    //enter animation (slide in horizontally)
            // Scale is reset in case a shake left it changed.
            img_bg.rectTransform.localScale = Vector3.one;

            // The base enter step runs only on OnComplete, after the slide-in finishes.
            img_bg.rectTransform.DOAnchorPos3D(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.OutBack).Play().OnComplete(base._PlayEnterAnim);
        }

        protected override void _PlayHideAnim()
        {
            // The hide slide is linear, and the base hide step runs after it completes.
            img_bg.rectTransform.DOAnchorPos3D(new Vector3(HIDE_X, 0, 0), 0.2f).SetEase(Ease.Linear).Play().OnComplete(base._PlayHideAnim);
        }

        //upon new prompt content gets the ui to play shake animation
        public void ShakeAnim()
        {
            if (_onPreShow != null) {
                // Reruns whatever the pre-show callback does, so it is applied again for the new
                // prompt.
                _onPreShow();
            }

            // Shake for 0.2 seconds with strength 1, vibrato 10 and randomness 90, fading out. The
            // scale is then forced back to one.
            img_bg.rectTransform.DOShakeScale(0.2f, 1, 10, 90, true).Play().OnComplete(() => { img_bg.rectTransform.localScale = Vector3.one; });
        }
    }
}
