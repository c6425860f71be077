/*
 * Shows the chests as a scrolling list built on `LoopListView2`. On load the close button is wired
 * to `onClick_btn_close`, and the list is set up with three entries and `_OnRenderList` as the
 * factory that builds each row. Each show, and each `Refresh` call, redraws the rows currently
 * visible. Each row fills itself from its index through `UIChestItem`.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;
using AlnoLor.Res;
using SuperScrollView;
using AlnoLor.Event;

namespace MainGame
{
    /// <summary>
    /// UI_ChestList.
    /// </summary>
    public class UI_ChestList : BaseUGUI
    {
        public UI_ChestList()
        {
            _uiData.uiName = "UI_ChestList";
            _uiData.pkgName = "Assets/data/ui/ui_chestList.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_ChestList";
        public const string CLOSE_ID = "CLOSE_UI_ChestList";
        public Button btn_close;
        public LoopListView2 list_chest;
        public Action onClick_btn_close;
        public const string REFRESH_ID = "REFRESH_UI_ChestList";

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            btn_close = _uiSeeker.SeekUI<Button>("img_content_bg/*btn_close");
            list_chest = _uiSeeker.SeekUI<LoopListView2>("*list_chest");

            btn_close.onClick.AddListener(() =>
            {
                if (onClick_btn_close != null)
                {
                    onClick_btn_close();
                }
            });
            list_chest.InitListView(3, _OnRenderList, null);
        }

        protected override void _OnPreShow()
        {
            base._OnPreShow();
            Refresh();
        }

        public void Refresh() {
            list_chest.RefreshAllShownItem();
        }

        private LoopListViewItem2 _OnRenderList(LoopListView2 listView, int index)
        {
            // A negative index yields no row, which the list treats as nothing before the first
            // entry.
            if (index < 0)
            {
                return null;
            }
            
            LoopListViewItem2 item = listView.NewListViewItem("item");
            // Rows come from the template named "item". The row index is the only data passed, so
            // `UIChestItem` must find its chest from the index alone.
            item.GetComponent<UIChestItem>().RefreshWithData(index);
            return item;
        }
        

    }
}
