/*
 * A daily sign-in panel. On load it finds the content container and the OK button, and keeps the
 * container's first child as a hidden template. Before each show it clones the template five
 * times, giving each clone its coin reward, its day number from 1 to 5 and the player's current
 * signDay.
 */
using AlnoLor.UI;
using System;
using UnityEngine.UI;

namespace MainGame
{
    public class UI_Sign : BaseUGUI
    {
        #region ---------properties-----------
        public const string OPEN_ID = "OPEN_UI_Sign";                                                            //open this ui id
        public const string CLOSE_ID = "CLOSE_UI_Sign";                                                          //close this ui id

        public UnityEngine.GameObject content_all;
        public Button         btn_ok;
        public Action         onClick_btn_ok;
        private UnityEngine.GameObject _sampleObj;
        #endregion

        public UI_Sign()
        {
            _uiData.uiName = "UI_Sign";
            _uiData.pkgName = "Assets/data/ui/ui_sign.prefab";
            // Sort order 10, compared with the 100 that UI_Toast uses.
            _uiData.sortOrder = 10;
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();

            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            content_all = _uiSeeker.SeekUI<UnityEngine.GameObject>("*content_all");
            btn_ok = _uiSeeker.SeekUI<Button>("*btn_ok");

            btn_ok.onClick.AddListener(() =>
            {
                if (onClick_btn_ok != null) {
                    onClick_btn_ok();
                }
            });

            // Child 0 of content_all must exist. It is hidden so that only the clones appear.
            _sampleObj = content_all.transform.GetChild(0).gameObject;
            _sampleObj.SetActive(false);
        }

        protected override void _OnPreShow()
        {
            SignSaveData data = GlobalUnit.signManager.GetCurrentSignDay();

            // Reads coinArray[0] through coinArray[4], so the array needs at least five entries.
            // i+1 turns the index into day 1..5.
            for (int i = 0; i < 5; i++)
            {
                var item = UnityEngine.Object.Instantiate(_sampleObj);
                item.transform.SetParent(content_all.transform);

                item.GetComponent<UISignItem>().Refresh(GlobalUnit.signManager.coinArray[i], i+1, data.signDay);

                item.SetActive(true);
            }

            // The base pre-show runs only after all five items are built.
            base._OnPreShow();
        }
    }
}
