/*
 * Drives one cell of the shop grid. SetWithData stores a ShopItem and switches the cell's child
 * objects and texts to match the item's kind (chest, player or ride) and its state. The button
 * click goes to _OnClickItem, which acts on the stored item. Clicks on unlocked items act
 * directly, or for chests open a window chosen by the countdown state, then request a shop
 * refresh. Clicks on locked items open a buy, ad, achievement or merge window. SetWithData must
 * run before the first click, because the click reads the cached item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AlnoLor.Res;
using AlnoLor.UI;

namespace MainGame
{
    /// <summary>
    /// 视图上的商品
    /// </summary>
    public class UIShopItem : MonoBehaviour
    {
        /// <summary>
        /// 点击音效
        /// </summary>
        private const int CLICK_AUDIO_ID = AudioIDs.BUTTON;
        /// <summary>
        /// 金币解锁
        /// </summary>
        private const int UNLOCK_TYPE_COIN = 1001;
        /// <summary>
        /// 广告解锁
        /// </summary>
        private const int UNLOCK_TYPE_AD = 1013;

        /// <summary>
        /// 名称
        /// </summary>
        public Text m_ItemName;
        /// <summary>
        /// 描述
        /// </summary>
        public Text m_ItemDesc;
        /// <summary>
        /// 图标
        /// </summary>
        public Image m_ItemImage;
        /// <summary>
        /// 已解锁
        /// </summary>
        public GameObject m_IsUnlocked;
        /// <summary>
        /// 已选中
        /// </summary>
        public GameObject m_ItemSelected;
        /// <summary>
        /// 红点
        /// </summary>
        public GameObject m_RedNode;
        /// <summary>
        /// 金币
        /// </summary>
        public GameObject m_CoinIcon;
        /// <summary>
        /// 碎片
        /// </summary>
        public GameObject m_Fragement;
        /// <summary>
        /// 默认
        /// </summary>
        public GameObject m_NormalBottom;
        /// <summary>
        /// 宝箱就绪显示
        /// </summary>
        public GameObject m_OpenBottom;
        /// <summary>
        /// 开启中
        /// </summary>
        public GameObject m_OpeningObj;
        /// <summary>
        /// 打开时间
        /// </summary>
        public Text m_OpenTime;
        /// <summary>
        /// 开启消耗的时间
        /// </summary>
        public Text m_OpenCost;
        /// <summary>
        /// 广告图标
        /// </summary>
        public GameObject m_AdIcon;

        /// <summary>
        /// Item last passed to SetWithData. Clicks act on it.
        /// </summary>
        private ShopItem _cacheItem;

        private void Start()
        {
            // Listeners added from code are cleared before _OnClickItem is added, so the button
            // does not run this handler twice.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(_OnClickItem);

            // The name label stays hidden; SetWithData hides it again on every refresh.
            m_ItemName.gameObject.SetActive(false);
        }

        void _OnClickItem()
        {
            var itemObj = _cacheItem;
            // 选中的，不响应
            if (itemObj.isSelected)
            {
                return;
            }
            // The click sound plays only once the selected-item check has passed.
            GlobalUnit.audioManager.PlayOneShot(CLICK_AUDIO_ID);

            // 已解锁
            if (itemObj.isUnlocked)
            {
                switch (itemObj.itemType)
                {
                    case EShopItemType.PLAYER:
                        {
                            ShopManager.instance.SelectPlayer(itemObj);
                            break;
                        }
                    case EShopItemType.CHEST:
                        {
                            // Chest countdowns are measured in network-time ticks. Without a
                            // working time server, chest clicks only show a toast.
                            if (!GlobalUnit.netTimeManager.isNetTimeAvailable)
                            {
                                AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "Failed to connect time server");
                            }
                            else
                            {
                                switch (itemObj.chestData.state)
                                {
                                    case EChestState.NO_OPEN:
                                    case EChestState.NEW_GET:
                                        // Only one chest may count down at a time. While any shop
                                        // chest is OPENING, an unstarted chest shows a toast
                                        // instead of its details.
                                        if (ChestManager.instance.CheckIsAnyInProgress())
                                        {
                                            AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "Another unlock is in progress");
                                        }
                                        else
                                        {
                                            AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_ChestDetail", _cacheItem);
                                        }
                                        break;
                                    // A finished countdown goes straight to the open-chest window.
                                    case EChestState.OPENED:
                                        AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_OpenChest", _cacheItem);
                                        break;
                                    case EChestState.OPENING:
                                        // The running chest itself skips the in-progress check and
                                        // shows its details.
                                        AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_ChestDetail", _cacheItem);
                                        break;
                                }
                            }
                            break;
                        }
                    case EShopItemType.RIDE:
                        {
                            RideManager.instance.SelectRide(itemObj);
                            break;
                        }
                    default:
                        {
                            // Unlocked item types without a handler show a toast.
                            AlnoLor.LTEventCenter.SendNotify("OPEN_TOAST_UI", "尚未处理的点击事件");
                            break;
                        }
                }
                // Every click on an unlocked item, including the toast cases, asks the shop to
                // redraw, for example to move the selection mark.
                AlnoLor.LTEventCenter.SendNotify("REFRESH_SHOP_ITEM");
                return;
            }

            // 没解锁
            switch (itemObj.itemType)
            {
                case EShopItemType.PLAYER:
                    {
                        // A locked player's unlock_type chooses the window: coin purchase, ad
                        // watching, or the achievement window for any other value.
                        switch (itemObj.playerConfig.unlock_type)
                        {
                            case UNLOCK_TYPE_COIN:
                                {
                                    AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_BuyItem", itemObj);
                                    break;
                                }
                            case UNLOCK_TYPE_AD:
                                {
                                    AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_WatchAD", itemObj);
                                    break;
                                }
                            default:
                                {
                                    AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_AcheiveUnlock", itemObj);
                                    break;
                                }
                        }
                        break;
                    }
                case EShopItemType.RIDE:
                    {
                        // A locked ride opens the merge window.
                        AlnoLor.LTEventCenter.SendNotifyObj("OPEN_UI_MergeItem", itemObj);
                        break;
                    }
            }
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        public void SetWithData(ShopItem shopData)
        {
            // The widgets below are shared by all item kinds, so the optional ones are reset
            // before each kind turns on what it needs.
            _cacheItem = shopData;

            gameObject.SetActive(true);
            m_ItemDesc.gameObject.SetActive(false);

            m_OpeningObj.gameObject.SetActive(false);
            m_CoinIcon.SetActive(false);
            m_AdIcon.SetActive(false);

            switch (shopData.itemType)
            {
                case EShopItemType.CHEST:
                    {
                        // Chest cells never show m_IsUnlocked.
                        m_IsUnlocked.SetActive(false);
                        switch (_cacheItem.chestData.state)
                        {
                            case EChestState.NO_OPEN:
                            case EChestState.NEW_GET:
                                m_NormalBottom.SetActive(true);
                                m_OpenBottom.SetActive(false);
                                // Whole hours by integer division. For example, 180 minutes shows
                                // "3H" and 90 shows "1H".
                                long timeHours = _cacheItem.chestData.needTime/60;
                                m_ItemDesc.text = string.Format("{0}H", timeHours);
                                // Only a chest that was never seen gets the red dot.
                                m_RedNode.SetActive(_cacheItem.chestData.state == EChestState.NEW_GET);
                                m_ItemDesc.gameObject.SetActive(true);
                                break;
                            case EChestState.OPENED:
                                m_NormalBottom.SetActive(false);
                                m_OpenBottom.SetActive(true);
                                m_ItemDesc.text = "OPEN";
                                m_RedNode.SetActive(true);
                                m_ItemDesc.gameObject.SetActive(true);
                                break;
                            case EChestState.OPENING:
                                m_NormalBottom.SetActive(true);
                                m_OpenBottom.SetActive(false);
                                // The time and skip cost are a snapshot taken at this call.
                                // Nothing here updates them until SetWithData is called again.
                                m_OpenTime.text = _cacheItem.chestData.remainTime;
                                m_OpenCost.text = _cacheItem.chestData.remainCoin + "";
                                m_RedNode.SetActive(false);
                                m_OpeningObj.SetActive(true);
                                break;
                        }
                        m_ItemImage.color = Color.white;
                        m_Fragement.SetActive(false);
                        break;
                    }
                case EShopItemType.PLAYER:
                    {
                        m_OpenBottom.SetActive(false);
                        // m_IsUnlocked is shown while the player is still locked.
                        m_IsUnlocked.SetActive(!shopData.isUnlocked);
                        // The bottom bar appears only for coin or ad unlocks, and only while the
                        // player is locked.
                        if (shopData.playerConfig.unlock_type == UNLOCK_TYPE_COIN || shopData.playerConfig.unlock_type == UNLOCK_TYPE_AD)
                        {
                            m_NormalBottom.SetActive(!shopData.isUnlocked);
                        }
                        else
                        {
                            m_NormalBottom.SetActive(false);
                        }

                        m_Fragement.SetActive(false);
                        if (shopData.isUnlocked)
                        {
                            m_ItemImage.color = Color.white;
                        }
                        else
                        {
                            if (shopData.playerConfig.unlock_type == UNLOCK_TYPE_COIN)
                            {
                                m_CoinIcon.SetActive(true);
                                m_ItemDesc.text = " " + shopData.playerConfig.cost_coin;
                                m_ItemDesc.gameObject.SetActive(true);
                            }
                            else if (shopData.playerConfig.unlock_type == UNLOCK_TYPE_AD)
                            {
                                m_AdIcon.SetActive(true);
                                // Ad unlock shows progress against the required count, for example
                                // "2/5".
                                m_ItemDesc.text = string.Format("{0}/{1}", shopData.unlockProgress, shopData.playerConfig.numb);
                                m_ItemDesc.gameObject.SetActive(true);
                            }
                        }

                        // The red dot follows the saved NEW state, not the lock state.
                        if (shopData.unlockState == EShopItemSaveState.NEW)
                        {
                            m_RedNode.SetActive(true);
                        }
                        else
                        {
                            m_RedNode.SetActive(false);
                        }
                        break;
                    }
                case EShopItemType.RIDE:
                    {
                        m_OpenBottom.SetActive(false);
                        m_IsUnlocked.SetActive(false);
                        m_RedNode.SetActive(false);

                        // A fragment ride shows its progress text and fragment mark, and a
                        // complete ride hides the bottom bar. Any other ride state leaves these
                        // widgets as they were.
                        switch (shopData.rideData.rideType)
                        {
                            case ERideState.FRAGMENT:
                                {
                                    m_NormalBottom.SetActive(true);
                                    m_ItemDesc.text = shopData.rideData.progressStr;
                                    m_ItemDesc.gameObject.SetActive(true);

                                    m_Fragement.SetActive(true);
                                    break;
                                }
                            case ERideState.PERFECTIVE:
                                {
                                    m_NormalBottom.SetActive(false);
                                    m_ItemImage.color = Color.white;
                                    m_Fragement.SetActive(false);
                                    break;
                                }
                        }
                        break;
                    }
            }

            // The sprite is loaded synchronously from the item's path. If nothing loads, the image
            // is hidden and its sprite cleared, so the cell does not keep an earlier item's
            // picture.
            Sprite imgRes = AlnoLor.Res.LTABLoader.instance.LoadDataImmediate<Sprite>(shopData.imagePath);
            if (imgRes != null)
            {
                m_ItemImage.sprite = imgRes;
                m_ItemImage.gameObject.SetActive(true);
            }
            else
            {
                m_ItemImage.gameObject.SetActive(false);
                m_ItemImage.sprite = null;
            }

            m_ItemName.gameObject.SetActive(false);
            // The selected mark follows the item, and _OnClickItem ignores clicks on it.
            m_ItemSelected.SetActive(shopData.isSelected);
        }
    }
}
