/*
 * Wraps a player, ride or chest entry behind one itemType, so the shop reads id, name and image
 * path without caring which backing object is set. It also holds the per-item unlock state and
 * selection flag. UnlockProgressData and ShopSaveData are the serializable records ShopManager
 * persists: the first keeps per-item progress counters, and the second maps item id to a saved
 * unlock state plus the selected ids.
 */
using System.Collections.Generic;
using UnityEngine;
using AlnoLor;
using AutoGen;
using AlnoLor.Utils;

namespace MainGame
{
    public class ShopItem : System.IComparable<ShopItem>
    {
        public EShopItemType itemType;
        public string desc;
        public AutoGen.PlayerStencil playerConfig;
        public RideData rideData;
        public ChestData chestData;

        public EShopItemSaveState unlockState;
        public int unlockProgress; //达成条件的进度
        public bool isSelected;
        public string prefabPath;


        /// <summary>
        /// Only PLAYER and RIDE items carry an id; chests and any other type return 0.
        /// </summary>
        public int id
        {
            get
            {
                switch (itemType)
                {
                    case EShopItemType.PLAYER:
                        return playerConfig.id;
                    case EShopItemType.RIDE:
                        return rideData.id;
                    default:
                        return 0;
                }
            }
        }
        /// <summary>
        /// Unknown types give "NA-" plus the enum name instead of throwing.
        /// </summary>
        public string name
        {
            get
            {
                switch (itemType)
                {
                    case EShopItemType.PLAYER:
                        return playerConfig.name;
                    case EShopItemType.RIDE:
                        return rideData.rideName;
                    case EShopItemType.CHEST:
                        return chestData.name;
                    default:
                        return "NA-"+itemType;
                }
            }
        }
        /// <summary>
        /// Any state other than LOCKED counts, so NEW, UNUSED and USED items all read as unlocked.
        /// </summary>
        public bool isUnlocked
        {
            get
            {
                return unlockState != EShopItemSaveState.LOCKED;
            }
        }

        /// <summary>
        /// Chests take their icon from ChestManager by chest level instead of a stored path.
        /// </summary>
        public string imagePath
        {
            get
            {
                switch (itemType)
                {
                    case EShopItemType.PLAYER:
                        return playerConfig.icon_str;
                    case EShopItemType.RIDE:
                        return rideData.iconPath;
                    case EShopItemType.CHEST:
                        return ChestManager.instance.GetChestIcon(chestData.level);
                    default:
                        return "NA-" + itemType + ".png";

                }
            }
        }
        #region Item Sort
        /// <summary>
        /// Orders chest against chest only: higher state first, then higher level first. For
        /// example, levels 5 and 2 in the same state give 2 - 5 = -3, putting level 5 ahead. Any
        /// pair involving a non-chest compares as equal.
        /// </summary>
        public int CompareTo(ShopItem other)
        {
            if (itemType == EShopItemType.CHEST && other.itemType == EShopItemType.CHEST)
            {
                if (chestData.state == other.chestData.state)
                {
                    return (int)other.chestData.level - (int)chestData.level;
                }
                return (int)other.chestData.state - (int)chestData.state;
            }
            return 0;
        }
        #endregion
    }



    //解锁进度，由不同的成就系统记录并存储
    [System.Serializable]
    public class UnlockProgressData
    {
        public static string STORE_KEY = "UnlockProgressData";
        public List<UnlockProgressItem> unlockData;

        /// <summary>
        /// Linear scan that returns the first matching record's value, or 0 when the item has no
        /// record yet.
        /// </summary>
        public int GetUnlockProgress(int itemId)
        {
            foreach (var item in unlockData)
            {
                if (item.id == itemId)
                {
                    return item.progress_value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Overwrites the first record with this id or appends a new one; unlockData must already
        /// be a list.
        /// </summary>
        public void UpdateUnlockProgress(int itemId, int value)
        {
            foreach (var item in unlockData)
            {
                if (item.id == itemId)
                {
                    item.progress_value = value;
                    return;
                }
            }
            unlockData.Add(new UnlockProgressItem
            {
                id = itemId,
                progress_value = value
            });
        }
    }

    [System.Serializable]
    public class UnlockProgressItem
    {
        public int id;
        public int progress_value;
    }

    //角色和新建的存储，只存储解锁状态，其他不进行存储（指的是特定的可能会影响游戏中运行的）
    [System.Serializable]
    public class ShopSaveData
    {
        public static string STORE_KEY = "SHOP_SAVE_DATA";

        public int selectRoldID;
        public int selectTailID;

        /// <summary>
        /// Values are EShopItemSaveState cast to int, keyed by item id.
        /// </summary>
        public Dictionary<int, int> saveData = new Dictionary<int, int>();

        /// <summary>
        /// An id missing from saveData reads as LOCKED; TryGetValue replaces the initial value
        /// either way.
        /// </summary>
        public EShopItemSaveState GetItemState(int id)
        {
            int state = (int)EShopItemSaveState.LOCKED;
            if (saveData.TryGetValue(id, out state))
            {
                return (EShopItemSaveState)state;
            }
            return EShopItemSaveState.LOCKED;
        }

        /// <summary>
        /// Returns false and writes nothing when the state is unchanged, so setting LOCKED on an id
        /// that was never stored leaves the dictionary as it was.
        /// </summary>
        public bool SetPlayerState(int id, EShopItemSaveState newState = EShopItemSaveState.NEW)
        {
            var state = GetItemState(id);
            if (state == newState)
                return false;
            saveData[id] = (int)newState;
            return true;
        }

        public bool IsPlayerSelected(int id)
        {
            return selectRoldID == id;
        }

        public bool IsTailSelected(int id)
        {
            return selectTailID == id;
        }

    }
}
