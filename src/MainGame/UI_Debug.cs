/*
 * Shows a debug overlay at sort order 999 that only finds its `text_bttom` label on load. Unlike
 * the other views here, its `_OnLoaded` does not call `base._OnLoaded`.
 */
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;
namespace MainGame
{
    public class UI_Debug : BaseUGUI
    {
        public UI_Debug()
        {
            _uiData.uiName = "UI_Debug";
            _uiData.pkgName = "Assets/data/ui/ui_debug.prefab";
            _uiData.sortOrder = 999;
        }

        public Text text_bttom;

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            text_bttom = _uiSeeker.SeekUI<Text>("*text_bttom");
        }
    }
}
