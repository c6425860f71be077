/*
 * Keeps the player's reward chests and works out each chest's state, remaining time and skip cost
 * from the network clock. Each ChestData records when its countdown started and how many minutes
 * have been taken off it. ChestManager is a single, lazily created instance, and LoadConfig must
 * run first: it builds the type-to-config map from BoxStencilConfig, restores the chest list from
 * LocalData under STORE_KEY and wraps each chest in a ShopItem for the shop UI. AddChest,
 * StartOpenChest, WatchAD, ForceOpen, TouchAllItem and RealOpenChest each change a chest and then
 * write the whole list back to storage.
 */
using UnityEngine;
using System.Collections.Generic;
using AlnoLor.Utils;
using AutoGen;

namespace MainGame
{
    /// <summary>
    /// One reward returned by RealOpenChest. There, id 0 marks the coin entry and number is the
    /// amount.
    /// </summary>
    [System.Serializable]
    public class ChestReward
    {
        public int id;
        public int number;
    }

    /// <summary>
    /// A possible item reward of a chest. odd is its weight in RealOpenChest's draw, so an entry
    /// with odd 0 is never drawn.
    /// </summary>
    [System.Serializable]
    public class OddItem
    {
        public int id;
        public int number;
        public int odd;
    }

    [System.Serializable]
    public class ChestData
    {
        public EChestType level;
        public bool isNew;
        /// <summary>
        /// Holds -1 while the chest is freshly received and 0 once it has been seen but not
        /// started. Otherwise it is the network-time tick count at which the countdown began, and
        /// state tells these cases apart.
        /// </summary>
        public long openTime;
        /// <summary>
        /// Minutes taken off the countdown. WatchAD and ForceOpen add to it.
        /// </summary>
        public long adTime;
        public bool isOpened;
        public List<OddItem> rewardItems;
        public int rewardCoin;
        /// <summary>
        /// Countdown length in minutes, copied from the config's unlock_time. UIShopItem shows it
        /// divided by 60 as whole hours.
        /// </summary>
        public long needTime;
        public string name;

        /// <summary>
        /// Formats remainMinutes as hours:minutes:seconds. For example, 125.5 minutes gives totalM
        /// 125, h 2, m 5 and s = floor((125.5 - 5 - 120) * 60) = 30, so the result is "02:05:30".
        /// Zero or negative time shows "00:00:00".
        /// </summary>
        public string remainTime
        {
            get
            {
                float totalMinute = remainMinutes;
                int totalM = Mathf.FloorToInt(totalMinute);
                if (totalMinute <= 0)
                {
                    return "00:00:00";
                }

                int h = totalM / 60;
                int m = totalM % 60;
                int s = Mathf.FloorToInt((totalMinute - m - h * 60) * 60);
                return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
            }
        }

        /// <summary>
        /// Converts the ticks elapsed since openTime on the network clock into minutes, then
        /// subtracts both that and adTime from needTime. The result goes negative once the chest is
        /// ready. It only describes a running countdown when openTime holds a real tick count, not
        /// -1 or 0.
        /// </summary>
        public float remainMinutes
        {
            get
            {
                long timeSpanTicks = GlobalUnit.netTimeManager.netTime.Ticks - openTime;
                System.TimeSpan timeSpan = new System.TimeSpan(timeSpanTicks);
                return needTime - (float)timeSpan.TotalMinutes - adTime;
            }
        }

        /// <summary>
        /// Cost in coins to skip the rest of the countdown: 10 coins per started 12 minutes of
        /// (remaining + 1), and at least 10. For example, 30 minutes left gives ceil(31 / 12) = 3,
        /// so 30 coins. 0.5 minutes left gives 1, so 10 coins. A ready chest costs 0.
        /// </summary>
        public long remainCoin
        {
            get
            {
                if (remainMinutes < 0)
                {
                    return 0;
                }

                int count = Mathf.Max(Mathf.CeilToInt((remainMinutes + 1)/12f), 1);
                return count * 10;
            }
        }

        /// <summary>
        /// The sentinel values of openTime are checked before remainMinutes. With -1 or 0 as a
        /// start tick, the elapsed time would span the whole clock and the chest would wrongly read
        /// as OPENED.
        /// </summary>
        public EChestState state
        {
            get
            {
                if (openTime == -1)
                {
                    return EChestState.NEW_GET;
                }

                if (openTime == 0)
                {
                    return EChestState.NO_OPEN;
                }

                if (remainMinutes <= 0)
                {
                    return EChestState.OPENED;
                }

                return EChestState.OPENING;
            }
        }
    }

    class ChestManager
    {
        /// <summary>
        /// Persisted chests. It is null until LoadConfig runs, and every save writes the whole list
        /// under STORE_KEY.
        /// </summary>
        public List<ChestData> chestList;
        public const string STORE_KEY = "chest_key";

        /// <summary>
        /// One ShopItem per chest in chestList, used by the shop UI. AddChest and RealOpenChest
        /// keep it in step with chestList.
        /// </summary>
        private List<ShopItem> _shopItemList;

        /// <summary>
        /// Chest config keyed by chest type, filled by LoadConfig.
        /// </summary>
        private Dictionary<EChestType, BoxStencil> _confMap;

        private ChestManager()
        {
        }

        private static ChestManager _instance = null;
        /// <summary>
        /// Created on first access. The private constructor sets nothing, so all lists stay null
        /// until LoadConfig is called.
        /// </summary>
        public static ChestManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ChestManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Counts the shop items, which mirror the chests one to one.
        /// </summary>
        public int chestCount
        {
            get
            {
                return _shopItemList.Count;
            }
        }

        /// <summary>
        /// True when any chest is ready to open or has just been received. Either case asks for the
        /// player's attention.
        /// </summary>
        public bool hasNew
        {
            get
            {
                foreach (var item in chestList)
                {
                    if(item.state == EChestState.OPENED)
                    {
                        return true;
                    }

                    if (item.state == EChestState.NEW_GET)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 增加一个宝箱到数据集
        /// </summary>
        public void AddChest(EChestType chestType)
        {
            // Builds the candidate rewards from the type's config. The item ids, counts and
            // weights are read as three parallel comma-separated lists, so they must have equal
            // length, or the method throws before anything changes. A chest type missing from
            // _confMap throws KeyNotFoundException at the dictionary lookup.
            List<OddItem> rewardItems = new List<OddItem>();
            var itemIds = _confMap[chestType].reward_item.AutoSubstring(1).SplitToInt(",");
            var itemNums = _confMap[chestType].num.AutoSubstring(1).SplitToInt(",");
            var itemOdds = _confMap[chestType].odds.AutoSubstring(1).SplitToInt(",");
            if (itemIds.Length != itemNums.Length || itemIds.Length != itemOdds.Length)
            {
                throw new System.Exception("数据异常,宝箱表异常");
            }

            for(int index = 0, len = itemIds.Length; index < len; index++)
            {
                rewardItems.Add(
                    new OddItem
                    {
                        id = itemIds[index],
                        number = itemNums[index],
                        odd = itemOdds[index]
                    });
            }
            // openTime -1 makes the new chest NEW_GET until TouchAllItem clears it.
            ChestData chest = new ChestData
            {
                isNew = true,
                level = chestType,
                openTime = -1,
                name = _confMap[chestType].name,
                needTime = _confMap[chestType].unlock_time,
                rewardItems = rewardItems,
                rewardCoin = _confMap[chestType].reward_coin,
            };

            chestList.Add(chest);

            // New shop items start as UNUSED, while LoadConfig marks restored ones USED.
            _shopItemList.Add(
                new ShopItem
                {
                    itemType = EShopItemType.CHEST,
                    unlockState = EShopItemSaveState.UNUSED,
                    chestData = chest,
                });

            // A NEW_GET chest counts toward hasNew, so listeners are told the count of new items
            // changed.
            AlnoLor.LTEventCenter.SendNotify("NEW_ITEM_COUNT_CHANGED");

            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();
        }

        /// <summary>
        /// Removes the first ShopItem that wraps this exact chest instance, compared by reference.
        /// Returning right after Remove stops the loop before it indexes past the shortened list.
        /// Nothing happens when no item matches.
        /// </summary>
        private void _RemoveShopItemByChest(ChestData chest)
        {
            for (int index = 0, len = _shopItemList.Count; index < len; index++)
            {
                ShopItem toRemove = _shopItemList[index];
                if(toRemove.chestData == chest)
                {
                    _shopItemList.Remove(toRemove);
                    return;
                }
            }
        }

        /// <summary>
        /// Marks the chest opened and returns its rewards: first the fixed coin amount as id 0,
        /// then one item drawn by weight. The chest's state is not checked here, so callers decide
        /// when opening is allowed. Afterwards the chest leaves both lists and storage.
        /// </summary>
        public List<ChestReward> RealOpenChest(ChestData chest)
        {
            chest.isOpened = true;
            List<ChestReward> rewardItems = new List<ChestReward>();
            rewardItems.Add(
                new ChestReward
                {
                    id = 0,
                    number = chest.rewardCoin,
                });


            bool useCoin = true;
            if (useCoin)
            {
                var odds = chest.rewardItems;
                // 积馊均分方案
                int total = 0;
                foreach (var item in odds)
                {
                    total += item.odd;
                }
                // Weighted draw: rand is picked in [0, total), and the first item whose running
                // weight sum exceeds rand wins. For example, weights 50, 30 and 20 give a total of
                // 100. A rand of 65 passes the sum 50 and stops at 80, so the second item is
                // chosen.
                int rand = Random.Range(0, total);
                int useRand = 0;
                OddItem target = null;
                foreach (var item in odds)
                {
                    useRand += item.odd;
                    if (rand < useRand)
                    {
                        target = item;
                        break;
                    }
                }

                rewardItems.Add(
                new ChestReward
                {
                    id = target.id,
                    number = target.number,
                });
            }
            else
            {
                //构件均分方案
                var rideIds = RideManager.instance.GetAllIDs();
                for (int i = 0, count = 1; i < count; i++)
                {
                    if(rideIds.Count > 0)
                    {
                        var randRideId = rideIds[Random.Range(0, rideIds.Count)];
                        rideIds.Remove(randRideId);
                        rewardItems.Add(
                            new ChestReward
                            {
                                id = randRideId,
                                number = 1,
                            });
                    }
                }
            }

            // The shop item is dropped together with the chest, so the shop no longer lists an
            // opened chest. The shortened list is then saved.
            _RemoveShopItemByChest(chest);
            chestList.Remove(chest);
            
            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();

            return rewardItems;
        }

        /// <summary>
        /// 获取宝箱配置
        /// </summary>
        public BoxStencil GetChestDataByType(EChestType chestType)
        {
            // Throws KeyNotFoundException for a type that has no config row.
            return _confMap[chestType];
        }

        public void StartOpenChest(ChestData chest)
        {
            // Records the start tick from the network clock. The chest then reads as OPENING until
            // remainMinutes reaches 0.
            chest.openTime = GlobalUnit.netTimeManager.netTime.Ticks;
            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();
        }

        public void ForceOpen(ChestData chest)
        {
            // Adds the full countdown length to adTime. For a started chest, with elapsed time and
            // earlier adTime not negative, remainMinutes drops to 0 or below and the state becomes
            // OPENED.
            chest.adTime += chest.needTime;
            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();
        }

        public void WatchAD(ChestData chest)
        {
            // Takes 30 minutes off the countdown. For example, a chest with 100 minutes left drops
            // to 70.
            chest.adTime += 30;
            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();
        }


        public void LoadConfig()
        {
            // Builds the config map, restores the saved chests and rebuilds the shop items from
            // them. Every other member depends on this having run.
            var list = AlnoLor.ConfigManager.instance.GetConfig<BoxStencilConfig>().GetDataList();
            _confMap = new Dictionary<EChestType, BoxStencil>();
            foreach(var item in list)
            {
                // Keyed by the row's level cast to EChestType. A later row with the same level
                // replaces an earlier one.
                _confMap[(EChestType)item.level] = item;
            }

            // Nothing saved yet, for example on the first run, leaves an empty list.
            chestList = LocalData.instance.GetObj<List<ChestData>>(STORE_KEY);
            if (chestList == null)
            {
                chestList = new List<ChestData>();
            }

            _shopItemList = new List<ShopItem>();
            foreach(var item in chestList)
            {
                _shopItemList.Add(
                    new ShopItem
                    {
                        itemType = EShopItemType.CHEST,
                        unlockState = EShopItemSaveState.USED,
                        chestData = item,
                    });
            }
        }

        /// <summary>
        /// Moves every NEW_GET chest to NO_OPEN by setting openTime to 0, which clears its new mark
        /// and its share of hasNew.
        /// </summary>
        public void TouchAllItem()
        {
            foreach(var item in chestList)
            {
                if (item.state == EChestState.NEW_GET)
                {
                    item.openTime = 0;
                }
            }

            LocalData.instance.SaveObj(STORE_KEY, chestList);
            LocalData.instance.SaveAll();
        }

        public void SortShopItem()
        {
            // Uses List.Sort with ShopItem's own default ordering.
            _shopItemList.Sort();
        }

        /// <summary>
        /// Reports whether any chest's countdown is running. UIShopItem uses it to allow only one
        /// unlock at a time.
        /// </summary>
        public bool CheckIsAnyInProgress()
        {
            for(int index = 0, len = _shopItemList.Count; index < len; ++index)
            {
                if(_shopItemList[index].chestData.state == EChestState.OPENING)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An index past the end returns null instead of throwing.
        /// </summary>
        public ShopItem GetShopItem(int index)
        {
            if(index >= _shopItemList.Count)
            {
                return null;
            }
            return _shopItemList[index];
        }

        /// <summary>
        /// Returns a new list each call, holding the shop items whose chest matches the given type.
        /// </summary>
        public List<ShopItem> GetChestListByType(EChestType chestType)
        {
            var list = new List<ShopItem>();
            for(int index = 0, len = _shopItemList.Count; index < len; ++index)
            {
                if(_shopItemList[index].chestData.level == chestType)
                {
                    list.Add(_shopItemList[index]);
                }
            }
            return list;
        }

        /// <summary>
        /// Maps a chest type to its icon path. Any other type falls back to a path in the ui_top
        /// folder.
        /// </summary>
        public string GetChestIcon(EChestType chestType)
        {
            switch(chestType)
            {
                case EChestType.HIGH:
                    return "Assets/data/ui/[ui_icon]/baoxiang_3.png";
                case EChestType.MIDDLE:
                    return "Assets/data/ui/[ui_icon]/baoxiang_2.png";
                case EChestType.NORMAL:
                    return "Assets/data/ui/[ui_icon]/baoxiang_1.png";
            }
            
            return "Assets/data/ui/[ui_top]/baoxiang_1.png";
        }
    }
}
