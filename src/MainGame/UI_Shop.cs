using AlnoLor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using UnityEngine.Events;

namespace MainGame
{
    public class UI_Shop : BaseUGUI
    {
        #region ---------properties-----------
        public const string OPEN_ID = "OPEN_UI_Shop";                                                            //open this ui id
        public const string CLOSE_ID = "CLOSE_UI_Shop";                                                          //close this ui id

        public Button         btn_back;                                                 //button back
        public Button         btn_charactor;                                            //button player tab
        public Button         btn_ride;                                                 //button ride tab
        public Button         btn_chest;                                                //button chest tab
        public LoopListView2  scrollView;                                              //scrollview container
        public Text           text_empty;                                              //default text display when scrollview is empty

        public Action         onClick_btn_back;
        public Action         onClick_btn_charactor;
        public Action         onClick_btn_ride;
        public Action         onClick_btn_chest;

        private float         _lastWatchTime;                                         //the time when player watch ad
        private const float   WAIT_TIME = 0;

        public EShopItemType  showType;                                             //current showing shop type
        private EShopItemType _lastShowType;                                        //last cached shop type

        private bool          _isChestViewed = false;                                                //is player visit chest tab?

        private int           _totalCount = 773;                                                //setting item count in each scrollview line item
        #endregion

        public UI_Shop()
        {
            _uiData.uiName = "UI_Shop";
            _uiData.pkgName = "Assets/data/ui/ui_shop.prefab";
        }

        protected override void _OnLoaded()                                         //component get init at onload method
        {
            base._OnLoaded();

            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            btn_back = _uiSeeker.SeekUI<Button>("*btn_back");
            btn_charactor = _uiSeeker.SeekUI<Button>("*btn_charactor");
            btn_ride = _uiSeeker.SeekUI<Button>("*btn_ride");
            btn_chest = _uiSeeker.SeekUI<Button>("*btn_chest");
            scrollView = _uiSeeker.SeekUI<LoopListView2>("*scrollView");
            text_empty = _uiSeeker.SeekUI<Text>("*text_empty");

            //all button callback ini
            btn_back.onClick.AddListener(() =>
            {
                if (onClick_btn_back != null) {
                    onClick_btn_back();
                }
            });

            btn_charactor.onClick.AddListener(() =>
            {
                if (onClick_btn_charactor != null) {
                    onClick_btn_charactor();
                }
            });

            btn_ride.onClick.AddListener(() =>
            {
                if (onClick_btn_ride != null) {
                    onClick_btn_ride();
                }
            });

            btn_chest.onClick.AddListener(() =>
            {
                if (onClick_btn_chest != null) {
                    onClick_btn_chest();
                }
            });

            //init list view with getter
            scrollView.InitListView(0, OnGetItemByIndex);
        }

        //record the time when player watched ad
        public void WatchedAds()
        {
            _lastWatchTime = Time.realtimeSinceStartup;
        }

        //refresh item data and view 
        public void UpdateShopItems(EShopItemType showType)
        {
            _lastShowType = this.showType;

            //last visited is chest then mark chest tab as viewed
            if (_lastShowType != showType && _lastShowType == EShopItemType.CHEST)        
            {
                _isChestViewed = true;
            }

            this.showType = showType;
            _UpdateBtnState();
            _UpdateScrollView();
        }

        protected override void _OnPreShow()                                        //regsiter default type as player item tab
        {
            UpdateShopItems(EShopItemType.PLAYER);
            _isChestViewed = false;
            base._OnPreShow();
            _AutoAddTimer(0.1f, _RefreshChestTab);
            _RefreshChestTab();
        }

        //refresh scrollview using data (with new total count)
        private void _UpdateScrollView()
        {
            switch (showType)                                                       //using each category of shop detailed counting
            {
                case EShopItemType.PLAYER:
                    _totalCount = ShopManager.instance.playerCount;
                    break;
                case EShopItemType.RIDE:
                    _totalCount = RideManager.instance.rideCount;
                    break;
                case EShopItemType.CHEST:
                    ChestManager.instance.SortShopItem();                           //sorting before get chest item
                    _totalCount = ChestManager.instance.chestCount;
                    break;
                default:
                    break;
            }

            text_empty.gameObject.SetActive(_totalCount <= 0);                    //setting text to show when total count <= 0

            float COLUMN = 3f;
            var currentCount = scrollView.ItemTotalCount;                              //current scrollview child item count

            var lineCount = Mathf.CeilToInt(_totalCount / COLUMN);

            if (lineCount != currentCount)                                                        //refresh when different 
            {
                scrollView.SetListItemCount(lineCount);
            }

            scrollView.RefreshAllShownItem();                                          //refresh scrollview at end 
        }

        //refresh button state upon current shop item type
        private void _UpdateBtnState()
        {
            btn_charactor.interactable = (showType != EShopItemType.PLAYER);
            btn_ride.interactable = (showType != EShopItemType.RIDE);
            btn_chest.interactable = (showType != EShopItemType.CHEST);
        }

        //refresh cell text (countdown timer)
        private void _RefreshChestTab()
        {
            switch (showType)                                                       //specially when showing chest tab
            {
                case EShopItemType.CHEST:
                    _UpdateScrollView();                                                  
                    break;
                default:
                    break;
            }
        }
      
        //hooked callback for new item list initing
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0)
            {
                return null;
            }

            LoopListViewItem2 item = listView.NewListViewItem("itemList0");
            UISubList subList = item.GetComponent<UISubList>();
            int columnCount = subList.list.Count;

            //looping item (columns)
            for (int i = 0; i < columnCount; ++i)
            {
                int subIndex = index * columnCount + i;                                             //get item index with global position
                ShopItem data = null;
                switch (showType)                                                               //using each shop type to get shooping item data
                {
                    case EShopItemType.CHEST:
                        data = ChestManager.instance.GetShopItem(subIndex);
                        break;

                    case EShopItemType.PLAYER:
                        data = ShopManager.instance.GetPlayerItem(subIndex);
                        break;

                    case EShopItemType.RIDE:
                        data = RideManager.instance.GetShopItem(subIndex);
                        break;

                    default:
                        break;
                }

                //if no item then hide column
                if (data == null)
                {
                    subList.list[i].SetActive(false);
                    continue;
                }

                UIShopItem shopItem = subList.list[i].GetComponent<UIShopItem>();                       //get shopitem script

                //invalid shopitem 
                if (shopItem == null)
                {
                    subList.list[i].SetActive(false);
                }
                else
                {
                    shopItem.SetWithData(data);                                                         //setting item data
                }
            }
            return item;
        }

        protected override void _OnHidden()                                         //touch chest type item before closed
        {
            base._OnHidden();

            if (_isChestViewed
                || showType == EShopItemType.CHEST)
            {
                ChestManager.instance.TouchAllItem();
            }
        }
    }
}
