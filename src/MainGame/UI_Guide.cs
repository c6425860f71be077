/*
 * Describes the guide screen's prefab and forwards clicks on its one button to an assignable
 * callback once _OnLoaded has found the button.
 */
using AlnoLor.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_Guide : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_Guide";
        public const string CLOSE_ID = "CLOSE_UI_Guide";
        public Button btn_ok;

        public Action onClick_btn_ok;

        public UI_Guide() {
            _uiData.uiName = "UI_Guide";
            _uiData.pkgName = "Assets/data/ui/ui_guide.prefab";
            _uiData.sortOrder = 10;
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            btn_ok = _uiSeeker.SeekUI<Button>("*btn_ok");
            // The listener reads onClick_btn_ok at click time, so the callback can be assigned
            // before or after loading. While it is null, a click does nothing.
            btn_ok.onClick.AddListener(delegate ()
            {
				if (onClick_btn_ok != null)
				{
					onClick_btn_ok.Invoke();
				}
			}
			);
        }

    }
}
