/*
 * Shows a shop item's merge dialog. _OnLoaded finds the texts and buttons and forwards the ok and
 * merge clicks to public callbacks. Before each show, _HandleDisplayRide lays out the buttons from
 * cacheItem's ride progress. cacheItem must be assigned before showing, because _OnPreShow reads
 * it without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AlnoLor.UI;
using AlnoLor;

namespace MainGame
{
    public class UI_MergeItem : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_MergeItem";
        public const string CLOSE_ID = "CLOSE_UI_MergeItem";
        public Image img_bg;
        public Text text_content;
        public Text text_progress;
        public Button btn_ok;
        public Button btn_megre;

        public Action onClick_btn_ok;
        public Action onClick_btn_megre;

        /// <summary>
        /// Set by the caller before the dialog is shown; only its rideData is read here.
        /// </summary>
        public ShopItem cacheItem;
        public UI_MergeItem() {
            _uiData.uiName = "UI_MergeItem";
            _uiData.pkgName = "Assets/data/ui/ui_mergeItem.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
            text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
            text_progress = _uiSeeker.SeekUI<Text>("*img_bg/*text_progress");
            btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");
            btn_megre = _uiSeeker.SeekUI<Button>("*img_bg/*btn_megre");


            btn_ok.onClick.AddListener(delegate ()
            {
				if (onClick_btn_ok != null)
				{
					onClick_btn_ok.Invoke();
				}
			}
			);
            btn_megre.onClick.AddListener(delegate ()
            {
                if (onClick_btn_megre != null)
                {
                    onClick_btn_megre.Invoke();
                }
            }
			);
        }

        protected override void _OnPreShow()
        {
            _HandleDisplayRide();
            base._OnPreShow();
        }

        private void _HandleDisplayRide()
        {
            // Without ride data, the button layout and progress text keep whatever the previous
            // show left.
            if (cacheItem.rideData == null)
            {
                return;
            }

            // A progress below 1, e.g. 0.5, hides merge and centres ok at x 0. At 1 or more, merge
            // appears and ok moves left to x -147. Both layouts use y -126.
            if (cacheItem.rideData.progress < 1)
            {
                btn_megre.gameObject.SetActive(false);
                btn_ok.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -126, 0);
            }
            else
            {
                btn_megre.gameObject.SetActive(true);
                btn_ok.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-147, -126, 0);
            }
            text_progress.text = cacheItem.rideData.progressStr;
        }
    }
}
