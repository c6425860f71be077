/*
 * Shows a notice dialog whose title and content come from noticeData and are copied into the texts
 * before each show. The ok button forwards clicks to onClick_btn_ok.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AlnoLor.UI;

namespace MainGame
{
    public class UI_Notice : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_Notice";
        public const string CLOSE_ID = "CLOSE_UI_Notice";
        public Image img_bg;
        public Text text_content;
        public Button btn_ok;
        public Text text_title;

        public Action onClick_btn_ok;
        /// <summary>
        /// Must be assigned before the dialog is shown, because _OnPreShow reads its title and
        /// content without a null check.
        /// </summary>
        public NoticeData noticeData;
        public UI_Notice() {
            _uiData.uiName = "UI_Notice";
            _uiData.pkgName = "Assets/data/ui/ui_notice.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            text_title = _uiSeeker.SeekUI<Text>("*img_bg/*text_title");
            btn_ok.onClick.AddListener(delegate ()
            {
                if (onClick_btn_ok != null)
                {
                    onClick_btn_ok.Invoke();
                }
            }
            );
        }

        protected override void _OnPreShow()
        {
            // The texts are filled before base._OnPreShow, so they are in place before the base
            // show logic runs.
            text_title.text = noticeData.title;
            text_content.text = noticeData.content;
            base._OnPreShow();
        }
    }
}
