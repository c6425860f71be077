/*
 * Spawns pickups and creatures from an object pool under a single "item" container. GenItem is
 * called for each x index when not in guide mode. A coin appears once the call count passes the
 * configured coin refresh count. Energy follows its own count and shifts 2 units back when a coin
 * spawned on the same call. A random fish appears every 31 calls after the first. The other Gen
 * methods place specific pooled objects at a given position on demand. Spawned items return to the
 * pool on Reset or when the guide-entry event fires, and Reset also reloads the counters.
 */
using UnityEngine;
using AlnoLor;
using MainGame.Common;

namespace MainGame
{
    class ItemGenerator
    {
        Transform _parent;
        GameObject _itemObj;

        int _coinGenStep;
        int _energyGenStep;

        /// <summary>
        /// Fish countdown. Starting at 20, the first fish appears on the 21st call and later fish
        /// every 31 calls.
        /// </summary>
        int _fishSkipIndex = 20;
        public ItemGenerator(Transform parent)
        {
            _parent = parent;
            _itemObj = new GameObject("item");
            _itemObj.transform.parent = _parent;
            // Entering the user guide clears all spawned items but leaves the counters unchanged.
            LTEventCenter.Regist("ENTER_USER_GUIDE", _ResetAllItem);
        }

        public void Init()
        {
            _coinGenStep = 0;
            _energyGenStep = 0;
            _fishSkipIndex = 20;
        }

        void _ResetAllItem(object o)
        {
            while (_itemObj.transform.childCount > 0)
            {
                AlnoLorObjPool.instance.ClearUseQueue(_itemObj.transform.GetChild(0).name);
            }
        }

        public void Reset()
        {
            _ResetAllItem(null);
            Init();
        }

        public void GenYinwuluo(Vector3 position)
        {
            var obj = AlnoLorObjPool.instance.GetObj("yinwuluo");
            obj.transform.SetParent(_itemObj.transform);
            obj.transform.position = position;
            obj.SetActive(true);
        }

        public void GenChenchuan(Vector3 position)
        {
            var obj = AlnoLorObjPool.instance.GetObj("chenchuan");
            obj.transform.SetParent(_itemObj.transform);
            obj.transform.position = position;
            obj.SetActive(true);
        }


        public void GenBigFish(Vector3 position)
        {
            var obj = AlnoLorObjPool.instance.GetObj("bigFish");
            obj.transform.SetParent(_itemObj.transform);
            obj.transform.position = position;
            obj.GetComponent<GameBigFish>().Init();
            obj.SetActive(true);
        }

        public void GenRaceFish(Vector3 position)
        {
            // Random.Range with ints excludes the max, so index is 1, 2 or 3.
            var index = Random.Range(1, 4);
            var obj = AlnoLorObjPool.instance.GetObj(string.Format("raceFish0{0}", index));
            obj.transform.SetParent(_itemObj.transform);
            obj.transform.position = position;
            // The position is set before Init because Init raycasts from the fish's current
            // position.
            obj.GetComponent<GameRaceFish>().Init();
            obj.SetActive(true);
        }

        public void GenLieHeng(Vector3 position)
        {
            var obj = AlnoLorObjPool.instance.GetObj("liehen");
            obj.transform.SetParent(_itemObj.transform);
            // Deactivating and then reactivating runs the object's enable callbacks again, even if
            // the pool returns it already active.
            obj.SetActive(false);
            obj.transform.position = position;
            obj.SetActive(true);
        }

        public void GenItem(int index)
        {
            if (GameManager.instance.isGuide)
            {
                return;
            }
            _GenCoinAndEnergy(index);
            _GenFish(index);
        }

        bool _GenCoin(int index)
        {
            _coinGenStep++;
            // The counter must exceed the config value, so with coinRefreshCount 5 a coin appears
            // on every 6th call.
            if (_coinGenStep > GlobalUnit.gameConfig.coinRefreshCount)
            {
                var obj = AlnoLorObjPool.instance.GetObj("coin");
                obj.transform.SetParent(_itemObj.transform);
                // The spawn height is 6, and GameCoin.Init then re-centers y between the surfaces.
                obj.transform.position = new Vector3(index, 6, 0);
                obj.GetComponent<GameCoin>().Init();
                obj.SetActive(true);
                _coinGenStep = 0;
                return true;
            }
            return false;
        }

        void _GenEnergy(int index, bool isGenCoin)
        {
            _energyGenStep++;
            if (_energyGenStep > GlobalUnit.gameConfig.energyRefreshCount)
            {
                var obj = AlnoLorObjPool.instance.GetObj("energy");
                obj.transform.SetParent(_itemObj.transform);
                // When a coin was placed on this call, energy goes 2 units behind it. For example,
                // index 50 gives x 48.
                obj.transform.position = new Vector3(isGenCoin ? index - 2 : index, 6, 0);
                obj.GetComponent<GameCoin>().Init();
                obj.SetActive(true);
                _energyGenStep = 0;
            }
        }

        void _GenCoinAndEnergy(int index)
        {
            // The coin step runs first, and its result decides the energy offset.
            _GenEnergy(index, _GenCoin(index));
        }

        void _GenFish(int index)
        {
            if (_fishSkipIndex == 0)
            {
                _fishSkipIndex = 30;
                // Random.Range(1, 3) picks 1 or 2.
                var obj = AlnoLorObjPool.instance.GetObj("yu_0" + Random.Range(1, 3));
                obj.transform.SetParent(_itemObj.transform);
                obj.GetComponent<FishObj>().Init();
                // The fish goes at z -2 with a random height between 0.5 and 1.5.
                obj.transform.position = new Vector3(index, Random.Range(0.5f, 1.5f), -2);
                obj.gameObject.SetActive(true);
            }
            else
            {
                _fishSkipIndex--;
            }
        }
    }
}
