/*
 * A dialog with a title, a content text and one OK button. On load it finds the three controls and
 * forwards OK clicks to onClick_btn_ok when that action is set.
 */
using AlnoLor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_Skipads : BaseUGUI
    {
        #region ---------properties-----------

        public Button         btn_ok;
        public Text           text_title;
        public Text           text_content;
        public Action         onClick_btn_ok;
        #endregion

        public UI_Skipads()
        {
            _uiData.uiName = "UI_Skipads";
            _uiData.pkgName = "Assets/data/ui/ui_skipads.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            btn_ok = _uiSeeker.SeekUI<Button>("*btn_ok");
            // The title is found under img_titlebg, while the other controls are matched by name
            // alone.
            text_title = _uiSeeker.SeekUI<Text>("img_titlebg/*text_title");
            text_content = _uiSeeker.SeekUI<Text>("*text_content");

            btn_ok.onClick.AddListener(() =>
            {
                if (onClick_btn_ok != null) {
                    onClick_btn_ok();
                }
            });
        }
    }
}
