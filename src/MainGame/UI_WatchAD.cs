/*
 * A dialog with a content text and two buttons, OK and buy. On load it finds every control under
 * img_bg and forwards each button's click to its own action, doing nothing when that action is
 * unset.
 */
using AlnoLor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_WatchAD : BaseUGUI
    {
        #region ---------properties-----------
        public const string OPEN_ID = "OPEN_UI_WatchAD";                                                            //open this ui id
        public const string CLOSE_ID = "CLOSE_UI_WatchAD";                                                           //close this ui id

        public Image          img_bg;
        public Text           text_content;
        public Button         btn_ok;
        public Button         btn_buy;

        public Action         onClick_btn_ok;
        public Action         onClick_btn_buy;
        #endregion

        public UI_WatchAD()
        {
            _uiData.uiName = "UI_WatchAD";
            _uiData.pkgName = "Assets/data/ui/ui_watchAD.prefab";
        }

        protected override void _OnLoaded()
        {
            // The base load runs before the controls are looked up.
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            btn_buy = _uiSeeker.SeekUI<Button>("*img_bg/*btn_buy");

            btn_ok.onClick.AddListener(() =>
            {
                if (onClick_btn_ok != null) {
                    onClick_btn_ok();
                }
            });

            // The buy button has its own action, separate from OK, so callers can react to the two
            // choices differently.
            btn_buy.onClick.AddListener(() =>
            {
                if (onClick_btn_buy != null) {
                    onClick_btn_buy();
                }
            });
        }
    }
}
