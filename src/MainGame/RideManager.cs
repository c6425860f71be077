/*
 * Keeps each ride's fragment progress and the selected ride, merging saved progress with the chip
 * and ride config tables and persisting both through LocalData. LoadConfig must run first: it
 * fills the ride data list and builds one shop item per ride, and each item shares that ride's
 * data object. Every other member reads those lists. Fragment gains, merges and selection changes
 * update the shared objects in place and then call SaveData, so the stored copy follows each
 * change.
 */
using AutoGen;
using AlnoLor;
using AlnoLor.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame
{
    class RideManager
    {
        #region properity
        /// <summary>
        /// Created lazily by the instance getter; the constructor is private, so that getter is the
        /// only way in.
        /// </summary>
        private static RideManager _instance;
        private const string DATA_KEY = "RIDE_DATA_KEY";
        private const string SELECT_KEY = "RIDE_SELECT_KEY";
        /// <summary>
        /// Saved entries keep their order, and rides new to the config are appended after them.
        /// </summary>
        private List<RideData> _rideDatas;
        private int _selectID;
        /// <summary>
        /// One shop item per entry of _rideDatas, in the same order, rebuilt by LoadConfig.
        /// </summary>
        private List<ShopItem> _rideList;

        private RideManager()
        {

        }
        #endregion
        #region API

        public static RideManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RideManager();
                }
                return _instance;
            }
        }

        public int rideCount
        {
            get
            {
                return _rideList.Count;
            }
        }

        public ShopItem currentRide { get; private set; }

        public ShopItem GetShopItem(int index)
        {
            // An index past the end gives null, but a negative index still reaches the list
            // indexer and throws.
            if (index >= _rideList.Count)
            {
                return null;
            }
            else
            {
                return _rideList[index];
            }
        }

        /// <summary>
        /// 添加碎片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="number"></param>
        /// <returns>是否可以合成</returns>
        public bool AddFragment(int id, int number)
        {
            bool isMerge = false;
            // The loop doesn't stop at a match, so every entry with this id gains the fragments
            // and the result reflects the last one. Example: with maxRequireCount 10 and
            // currentCount 8, adding 3 gives 11 ≥ 10, so it returns true. An unknown id changes
            // nothing and returns false, yet the data is still saved.
            for (int i = 0; i < _rideDatas.Count; i++)
            {
                RideData ride = _rideDatas[i];
                if (ride.id == id)
                {
                    ride.currentCount += number;

                    // A ride that is already merged keeps counting fragments but never reports
                    // mergeable; the merge itself is done by MergeRide.
                    if (ride.rideType == ERideState.PERFECTIVE)
                    {
                        isMerge = false;
                    }
                    else
                    {
                        isMerge = ride.currentCount >= ride.maxRequireCount;
                    }
                }
            }

            SaveData();
            return isMerge;
        }

        public RideData GetRideData(int rideID)
        {
            for (int i = 0; i < _rideDatas.Count; i++)
            {
                RideData data = _rideDatas[i];
                if (data.id == rideID)
                {
                    return data;
                }
            }
            // Unknown ids throw instead of returning null, so take ids from GetAllIDs or
            // GetAvailableIDs.
            throw new Exception(string.Format("不存在的碎片ID:{0}", rideID));
        }

        /// <summary>
        /// 合成碎片
        /// </summary>
        /// <param name="ride"></param>
        public void MergeRide(RideData ride)
        {
            // Changes the passed object in place. When it came from GetRideData it is the list
            // entry itself, so the shop item sharing it sees the new state too.
            ride.currentCount = 0;
            ride.rideType = ERideState.PERFECTIVE;

            for (int i = 0; i < _rideList.Count; i++)
            {
                ShopItem shopItem = _rideList[i];
                if (shopItem.id == ride.id)
                {
                    // Only the first shop item with this id is marked as used.
                    shopItem.unlockState = EShopItemSaveState.USED;
                    break;
                }
            }
            SaveData();
        }

        public void SelectRide(ShopItem shopItem)
        {
            // Expects currentRide to be set; LoadConfig sets it only when a ride's id matches the
            // saved selection id.
            currentRide.isSelected = false;
            shopItem.isSelected = true;
            _selectID = shopItem.id;
            currentRide = shopItem;
            SaveData();
        }

        /// <summary>
        /// 获取可收集的ID号
        /// </summary>
        /// <returns></returns>
        public List<int> GetAvailableIDs()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < _rideDatas.Count; i++)
            {
                RideData ride = _rideDatas[i];
                // Only rides still in fragment state and short of their requirement can take more
                // fragments. A fragment ride whose count already reached maxRequireCount is left
                // out.
                if (ride.rideType == ERideState.FRAGMENT && ride.currentCount < ride.maxRequireCount)
                {
                    list.Add(ride.id);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取所有的碎片ID号,碎片和完整的都能获得
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllIDs()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < _rideDatas.Count; i++)
            {
                RideData ride = _rideDatas[i];
                list.Add(ride.id);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadConfig()
        {
            #region LoadRideDatas
            // Saved progress loads first; if nothing is stored, every config ride is treated as
            // new.
            _rideDatas = LocalData.instance.GetObj<List<RideData>>(DATA_KEY);
            if (_rideDatas == null)
            {
                _rideDatas = new List<RideData>();
            }
            //读取配置表
            List<ChipStencil> configList = ConfigManager.instance.GetConfig<ChipStencilConfig>().GetDataList();
            for (int i = 0; i < configList.Count; i++)
            {
                ChipStencil stencil = configList[i];
                RideStencil rideStencil = ConfigManager.instance.GetConfig<RideStencilConfig>().GetConfigById(stencil.rideid);

                // A chip row that points at a missing ride is logged and skipped, so it produces
                // no ride entry.
                if (rideStencil == null)
                {
                    Debug.LogErrorFormat("[配置错误]碎片表中存在坐骑表不存在ID:{0},碎片ID为:{1}", stencil.rideid, stencil.id);
                    continue;
                }

                Vector3 pos = rideStencil.position.ToVector3();
                Vector3 rotation = rideStencil.rotation.ToVector3();
                Vector3 scale = rideStencil.scale.ToVector3();

                RideData rideData = new RideData()
                {
                    id = rideStencil.id,
                    currentCount = 0,
                    rideName = rideStencil.name,
                    iconPath = rideStencil.icon_str,
                    maxRequireCount = stencil.value,
                    valueCoin = stencil.money,
                    rideType = ERideState.FRAGMENT,
                    modelPath = rideStencil.model_path,
                    position = pos,
                    rotation = rotation,
                    scale = scale,
                };
                //如果是第一个 那直接就代表完整解锁了
                if (i == 0)
                {
                    rideData.rideType = ERideState.PERFECTIVE;
                    rideData.currentCount = rideData.maxRequireCount;
                }
                // Whether an entry counts as already saved depends on RideData's equality. A saved
                // match keeps its currentCount and rideType and only takes the config-driven
                // fields, so progress survives config edits. The first-row unlock above applies
                // only to rides added here.
                if (_rideDatas.Contains(rideData))
                {
                    int index = _rideDatas.IndexOf(rideData);
                    _rideDatas[index].maxRequireCount = stencil.value;
                    _rideDatas[index].iconPath = rideStencil.icon_str;
                    _rideDatas[index].modelPath = rideStencil.model_path;
                    _rideDatas[index].rideName = rideStencil.name;
                    _rideDatas[index].valueCoin = rideData.valueCoin;
                    _rideDatas[index].position = rideData.position;
                    _rideDatas[index].rotation = rideData.rotation;
                    _rideDatas[index].scale = rideData.scale;
                }
                else
                {
                    _rideDatas.Add(rideData);
                }
            }

            #endregion

            #region LoadSelect
            // With no saved selection, the first entry's id is used.
            _selectID = LocalData.instance.GetInt(SELECT_KEY, _rideDatas[0].id);
            _rideList = new List<ShopItem>();
            for (int i = 0; i < _rideDatas.Count; i++)
            {
                RideData data = _rideDatas[i];

                // Fragment-state rides show as locked and any other state as used. The item holds
                // the same RideData object as the list.
                ShopItem newItem = new ShopItem()
                {
                    unlockState = data.rideType == ERideState.FRAGMENT?EShopItemSaveState.LOCKED:EShopItemSaveState.USED,
                    itemType = EShopItemType.RIDE,
                    rideData = _rideDatas[i],
                    isSelected = _selectID == data.id
                };
                _rideList.Add(newItem);
                // If no item matches the selected id, currentRide keeps its previous value, which
                // is null on a first load.
                if (newItem.isSelected)
                {
                    currentRide = newItem;
                }
            }

            #endregion

            // Saving here persists any rides added from config and the default selection.
            SaveData();
        }

        public void SaveData()
        {
            // Both keys are written before SaveAll, so the ride list and the selection are flushed
            // together.
            LocalData.instance.SaveObj(DATA_KEY, _rideDatas);
            LocalData.instance.SaveInt(SELECT_KEY, _selectID);
            LocalData.instance.SaveAll();
        }
    }
}
