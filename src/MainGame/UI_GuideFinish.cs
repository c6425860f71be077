/*
 * Shows the guide-finished dialog with an ok button and an again button. Each button forwards its
 * click to its own public callback, and the widgets are looked up under img_bg once the prefab is
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_GuideFinish : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_GuideFinish";
        public const string CLOSE_ID = "CLOSE_UI_GuideFinish";
        public Image img_bg;
        public Text text_content;
        public Button btn_ok;
        public Button btn_again;

        public Action onClick_btn_ok;
        public Action onClick_btn_again;

        public UI_GuideFinish() {
            _uiData.uiName = "UI_GuideFinish";
            _uiData.pkgName = "Assets/data/ui/ui_guideFinish.prefab";
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            // These lookup paths nest under img_bg, so the text and both buttons must stay
            // children of that node in the prefab.
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            btn_again = _uiSeeker.SeekUI<Button>("*img_bg/*btn_again");

            // Each callback is read at click time, so it can be set after loading. A null callback
            // makes that click do nothing.
            btn_ok.onClick.AddListener(delegate ()
            {
				if (onClick_btn_ok != null)
				{
					onClick_btn_ok.Invoke();
				}
			}
			);
            btn_again.onClick.AddListener(delegate ()
            {
				if (onClick_btn_again != null)
				{
					onClick_btn_again.Invoke();
				}
			}
			);
        }

    }
}
