/*
 * Lazily created singleton that turns PlayerStencil rows into shop items, restores their saved
 * unlock state and selection, and advances unlocks from game statistics. Call order matters:
 * InitAll builds _playerList and registers the event bindings made in the constructor.
 * LoadSaveData then applies ShopSaveData and needs a non-empty list, because it falls back to the
 * first item. Afterwards, SHOP_UNLOCK_CHECK, GAME_OVER and CLOSE_SHOP_UI drive items from LOCKED
 * to NEW (just unlocked), NEW to UNUSED (seen in the shop) and to USED (played). Each state change
 * goes to both the ShopItem and _saveData, which reaches storage only through SaveAll.
 */
using AlnoLor;
using AlnoLor.Utils;
using AutoGen;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame
{
    class ShopManager
    {
        /// <summary>
        /// Handlers are only bound here; they start receiving events after InitAll calls RegistAll.
        /// </summary>
        private ShopManager()
        {
            _playerList = new List<ShopItem>();
            _eventContainer = new LTEventContainer();
            _eventContainer.BindEvent("SHOP_UNLOCK_CHECK", _HandleShopUnlockCheck, false);
            _eventContainer.BindEvent("GAME_OVER", _HandleGameOver, false);
            _eventContainer.BindEvent("CLOSE_SHOP_UI", _HandleShopClose, false);
            _isInited = false;
        }

        public int playerCount
        {
            get
            {
                return _playerList.Count;
            }
        }
        public ShopItem currentPlayer
        {
            get
            {
                return _selectPlayer;
            }
        }
        public ShopItem signPlayer
        {
            get;
            private set;
        }
        /// <summary>
        /// Changed only by the unlock check and the shop close handler, so it stays 0 until an
        /// unlock check finds NEW items.
        /// </summary>
        public int newItemCount
        {
            get;
            private set;
        }
        public bool hasNew
        {
            get
            {
                return newItemCount > 0;
            }
        }
        /// <summary>
        /// Number of USED items, recomputed at the start of each _RefreshShopItems and read by
        /// COLLECTION unlocks and the achievement popup.
        /// </summary>
        public int playedItemCount
        {
            get;
            private set;
        }
        private List<ShopItem> _playerList;
        private ShopItem _selectPlayer;
        private ShopSaveData _saveData;
        private UnlockProgressData _unlockProgressData;
        private bool _isInited;

        private LTEventContainer _eventContainer;
        private static ShopManager _instance;
        /// <summary>
        /// Created on first access, with no locking.
        /// </summary>
        public static ShopManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ShopManager();
                }
                return _instance;
            }
        }

        #region Auto Unlock
        /// <summary>
        /// Marks the current player USED in memory and in _saveData without saving; the next
        /// SaveAll writes it out.
        /// </summary>
        private void _HandleGameOver(object o)
        {
            UsePlayer(currentPlayer);
        }
        /// <summary>
        /// Moves every NEW item to UNUSED and zeroes newItemCount. It always saves, but notifies
        /// listeners only when at least one item changed.
        /// </summary>
        private void _HandleShopClose(object o)
        {
            bool needSave = false;
            foreach (var playerItem in _playerList)
            {
                if (playerItem.unlockState == EShopItemSaveState.NEW)
                {
                    WatchPlayer(playerItem);
                    needSave = true;
                }
            }
            newItemCount = 0;
            SaveAll();
            if (needSave)
            {
                LTEventCenter.SendNotify("NEW_ITEM_COUNT_CHANGED");
            }
        }
        /// <summary>
        /// Saves and recounts only when the refresh unlocked something; the count notification
        /// fires only if the number of NEW items really differs.
        /// </summary>
        private void _HandleShopUnlockCheck(object o)
        {
            if (_RefreshShopItems())
            {
                SaveAll();
                var newNum = _CountNewItemNum();
                if (newItemCount != newNum)
                {
                    newItemCount = newNum;
                    LTEventCenter.SendNotify("NEW_ITEM_COUNT_CHANGED");
                }
            }
        }
        private int _CountNewItemNum()
        {
            int num = 0;
            foreach (var playerItem in _playerList)
            {
                if (playerItem.unlockState == EShopItemSaveState.NEW)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Checks each locked item's condition against its numb threshold with &gt;=. For example,
        /// SCORE with numb 500 unlocks as NEW once selfTopScore reaches 500. Returns whether any
        /// item unlocked.
        /// </summary>
        private bool _RefreshShopItems()
        {
            bool needUpdate = false;
            // Counted once before the loop, so items unlocked in this pass only count toward
            // COLLECTION on the next check.
            playedItemCount = _playerList.FindAll(item => item.unlockState == EShopItemSaveState.USED).Count;
            foreach (var playerItem in _playerList)
            {
                if (playerItem.isUnlocked)
                    continue;
                bool isSolved = false;
                // ADS and SIGN items have no case here and are never unlocked by this check;
                // UpdateProgress and UnlockSignPlayer handle them.
                switch (playerItem.playerConfig.unlock_type)
                {
                    case EShopItemUnlockType.SCORE:
                        if (GameManager.instance.selfTopScore >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                    case EShopItemUnlockType.HIDE:
                        // Cancelled types only log an error and never unlock.
                        Debug.LogError("该类型已取消");
                        break;
                    case EShopItemUnlockType.HIDE_COUNT:
                        Debug.LogError("该类型已取消");
                        break;
                    case EShopItemUnlockType.TIMES:
                        if (GameManager.instance.gameCount >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                    case EShopItemUnlockType.HIDE_TIME:
                        Debug.LogError("该类型已取消");
                        break;
                    case EShopItemUnlockType.SCORE_CONTINUE:
                        Debug.LogError("该类型已取消");
                        break;
                    case EShopItemUnlockType.LOOKING:
                        if (GameManager.instance.continueOpenDay >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                    case EShopItemUnlockType.EEVALUTION:
                        if (GameManager.instance.reliveCount >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                    case EShopItemUnlockType.EEVALUTION_SCORE:
                        if (GameManager.instance.reliveScore >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                    case EShopItemUnlockType.COLLECTION:
                        if (playedItemCount >= playerItem.playerConfig.numb)
                        {
                            UnlockPlayer(playerItem);
                            isSolved = true;
                        }
                        break;
                }
                if (isSolved)
                {
                    needUpdate = true;
                    // Sends one notification per unlocked item, carrying its desc.
                    LTEventCenter.SendNotify("NEW_ITEM_UNLOCKED",playerItem.desc);
                }
            }
            return needUpdate;
        }
        #endregion
        /// <summary>
        /// Guarded by _isInited, so repeated calls neither duplicate items nor register the events
        /// again.
        /// </summary>
        public void InitAll()
        {
            if (_isInited)
            {
                return;
            }
            _isInited = true;
            RideManager.instance.LoadConfig();
            ChestManager.instance.LoadConfig();
            List<AutoGen.PlayerStencil> itemList = ConfigManager.instance.GetConfig<PlayerStencilConfig>().GetDataList();
            foreach (var player in itemList)
            {
                ShopItem item = new ShopItem();
                item.desc = player.intro;
                item.prefabPath = player.model_path;
                item.playerConfig = player;
                item.itemType = EShopItemType.PLAYER;
                // The SIGN item is kept as signPlayer but enters the list only when the current
                // sign day is past 4; otherwise UnlockSignPlayer appends it later, after the other
                // items. If several rows are SIGN, the last one becomes signPlayer.
                if (player.unlock_type == EShopItemUnlockType.SIGN)
                {
                    signPlayer = item;
                    SignSaveData signData = GlobalUnit.signManager.GetCurrentSignDay();
                    if (signData.signDay > 4)
                    {
                        // LoadSaveData later overwrites unlockState for every listed item with its
                        // saved state, this one included.
                        item.unlockState = EShopItemSaveState.USED;
                        _playerList.Add(item);
                    }
                }
                else
                {
                    _playerList.Add(item);
                }
            }
            // Runs after the list is complete, so handlers always see the full list.
            _eventContainer.RegistAll();
        }
        /// <summary>
        /// Must follow InitAll. Missing records are created fresh, and a new ShopSaveData starts
        /// with the first item USED and selected.
        /// </summary>
        public void LoadSaveData()
        {
            _saveData = LocalData.instance.GetObj<ShopSaveData>(ShopSaveData.STORE_KEY);
            if (_saveData == null)
            {
                _saveData = _GenNewSaveData();
            }
            _unlockProgressData = LocalData.instance.GetObj<UnlockProgressData>(UnlockProgressData.STORE_KEY);
            if (_unlockProgressData == null)
            {
                _unlockProgressData = new UnlockProgressData();
                _unlockProgressData.unlockData = new List<UnlockProgressItem>();
            }
            bool isFoundSelectItem = false;
            foreach (var playerItem in _playerList)
            {
                // Ids without a saved entry become LOCKED.
                playerItem.unlockState = _saveData.GetItemState(playerItem.id);

                // SelectPlayer saves immediately, so a match here writes the save data back at
                // once.
                if (_saveData.IsPlayerSelected(playerItem.id))
                {
                    SelectPlayer(playerItem);
                    isFoundSelectItem = true;
                }
            }
            // When the stored id matches no listed item, for example a SIGN item not yet in the
            // list, selection falls back to the first item.
            if (!isFoundSelectItem)
            {
                _saveData.selectRoldID = _playerList[0].id;
                foreach (var playerItem in _playerList)
                {
                    if (_saveData.IsPlayerSelected(playerItem.id))
                    {
                        SelectPlayer(playerItem);
                        isFoundSelectItem = true;
                    }
                }
            }
            // NEW items left from a previous session become UNUSED in memory and in _saveData;
            // locked ADS items get their stored progress counter.
            foreach (var item in _playerList)
            {
                if (item.unlockState == EShopItemSaveState.NEW)
                {
                    WatchPlayer(item);
                }
                if (item.unlockState == EShopItemSaveState.LOCKED)
                {
                    if (item.playerConfig.unlock_type == EShopItemUnlockType.ADS)
                    {
                        item.unlockProgress = _unlockProgressData.GetUnlockProgress(item.id);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an index outside 0 to playerCount - 1.
        /// </summary>
        public ShopItem GetPlayerItem(int index)
        {
            if (index < 0)
                return null;
            if (index >= _playerList.Count)
                return null;
            return _playerList[index];
        }

        /// <summary>
        /// Neither UsePlayer nor WatchPlayer saves; the change reaches storage on a later SaveAll.
        /// </summary>
        public void UsePlayer(ShopItem item)
        {
            _saveData.SetPlayerState(item.id, EShopItemSaveState.USED);
            item.unlockState = EShopItemSaveState.USED;
        }
        public void WatchPlayer(ShopItem item)
        {
            _saveData.SetPlayerState(item.id, EShopItemSaveState.UNUSED);
            item.unlockState = EShopItemSaveState.UNUSED;
        }

        /// <summary>
        /// Appends signPlayer to the end of the list if absent, marks it NEW and saves. signPlayer
        /// is set only when InitAll met a SIGN row.
        /// </summary>
        public void UnlockSignPlayer()
        {
            if (!_playerList.Contains(signPlayer))
            {
                _playerList.Add(signPlayer);
            }
            _saveData.SetPlayerState(signPlayer.id, EShopItemSaveState.NEW);
            signPlayer.unlockState = EShopItemSaveState.NEW;
            SaveAll();
        }

        /// <summary>
        /// isNew false skips the NEW stage and goes straight to USED; nothing is saved here.
        /// </summary>
        public void UnlockPlayer(ShopItem item, bool isNew = true)
        {
            item.unlockState = isNew ? EShopItemSaveState.NEW : EShopItemSaveState.USED;
            _saveData.SetPlayerState(item.id, item.unlockState);
        }

        /// <summary>
        /// Compares item.unlockProgress with numb. For example, with numb 3, progress 2 stores 2 in
        /// UnlockProgressData and saves it, while progress 3 unlocks the item as USED, selects it,
        /// saves and logs the Role_Ads event.
        /// </summary>
        public void UpdateProgress(ShopItem item)
        {
            if (item.unlockProgress >= item.playerConfig.numb)
            {
                UnlockPlayer(item, false);
                SelectPlayer(item);
                SaveAll();
                GlobalUnit.analytics.LogEvent("Role_Ads", item.name);
            }
            else
            {
                _unlockProgressData.UpdateUnlockProgress(item.id, item.unlockProgress);
                LocalData.instance.SaveObj(UnlockProgressData.STORE_KEY, _unlockProgressData);
                LocalData.instance.SaveAll();
            }
        }

        /// <summary>
        /// Clears the previous item's flag so only one item is marked selected, then saves.
        /// </summary>
        public void SelectPlayer(ShopItem item)
        {
            if (_selectPlayer != null)
                _selectPlayer.isSelected = false;
            _selectPlayer = item;
            _selectPlayer.isSelected = true;
            _saveData.selectRoldID = _selectPlayer.id;
            SaveAll();
        }

        /// <summary>
        /// Writes only the shop save data; UnlockProgressData is saved separately in
        /// UpdateProgress.
        /// </summary>
        public void SaveAll()
        {
            LocalData.instance.SaveObj(ShopSaveData.STORE_KEY, _saveData);
            LocalData.instance.SaveAll();
        }

        //生成新记录的同时产生初始状态
        private ShopSaveData _GenNewSaveData()
        {
            // Gives a fresh save one usable, selected character; needs a non-empty _playerList.
            ShopSaveData data = new ShopSaveData();
            data.saveData = new Dictionary<int, int>();
            data.saveData[_playerList[0].id] = (int)EShopItemSaveState.USED;
            data.selectRoldID = _playerList[0].id;
            return data;
        }
    }
}
