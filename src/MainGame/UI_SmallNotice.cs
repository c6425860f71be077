/*
 * A short notice dialog. On load it finds the background, the OK button and the text under img_bg,
 * and forwards OK clicks to onClick_btn_ok. Before each show it copies contextStr into the text.
 */
using AlnoLor.UI;
using System;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_SmallNotice : BaseUGUI
    {
        #region ---------properties-----------
        public const string OPEN_ID = "OPEN_UI_SmallNotice";                                                            //open this ui id
        public const string CLOSE_ID = "CLOSE_UI_SmallNotice";                                                          //close this ui id

        public Image          img_bg;
        public Button         btn_ok;
        public Text           text_context;
        public Action         onClick_btn_ok;

        /// <summary>
        /// Must be set before the panel is shown, because it is only copied in _OnPreShow. Later
        /// changes do not reach the text until the next show.
        /// </summary>
        public string         contextStr;
        #endregion

        public UI_SmallNotice()
        {
            _uiData.uiName = "UI_SmallNotice";
            _uiData.pkgName = "Assets/data/ui/ui_smallNotice.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            text_context = _uiSeeker.SeekUI<Text>("*img_bg/*text_context");

            btn_ok.onClick.AddListener(() =>
            {
                if (onClick_btn_ok != null) {
                    onClick_btn_ok();
                }
            });
        }

        protected override void _OnPreShow()
        {
            // Copied before the base pre-show runs, so the text is in place when the base show
            // logic proceeds.
            text_context.text = contextStr;
            base._OnPreShow();
        }
    }
}
