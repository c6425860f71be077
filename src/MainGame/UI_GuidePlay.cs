/*
 * Shows a guide overlay with two hint images, press and release. The caller picks one with ShowImg
 * or hides both with HideAllImg, and every show starts with the press image. The widgets are found
 * by path when the prefab loads, and img_bg is fetched as an LTPointHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_GuidePlay : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_GuidePlay";
        public const string CLOSE_ID = "CLOSE_UI_GuidePlay";
        public LTPointHandler img_bg;
        public Image img_press;
        public Image img_release;

        public UI_GuidePlay() {
            _uiData.uiName = "UI_GuidePlay";
            _uiData.pkgName = "Assets/data/ui/ui_guidePlay.prefab";
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            img_bg = _uiSeeker.SeekUI<LTPointHandler>("*img_bg");
            img_press = _uiSeeker.SeekUI<Image>("*img_press");
            img_release = _uiSeeker.SeekUI<Image>("*img_release");
        }

        protected override void _OnPreShow()
        {
            // Each show resets to the press image, whatever ShowImg or HideAllImg left from the
            // previous time.
            img_press.gameObject.SetActive(true);
            img_release.gameObject.SetActive(false);
            base._OnPreShow();
        }

        public void HideAllImg()
        {
            img_press.gameObject.SetActive(false);
            img_release.gameObject.SetActive(false);
        }

        public void ShowImg(bool isPress)
        {
            // Exactly one image is active after this call: true shows press and hides release, and
            // false does the reverse.
            if (isPress)
            {
                img_press.gameObject.SetActive(true);
                img_release.gameObject.SetActive(false);
            }
            else
            {
                img_press.gameObject.SetActive(false);
                img_release.gameObject.SetActive(true);
            }
        }
    }
}
