/*
 * Places background pieces from an object pool under a single "bg" container as the level
 * advances. GenBg is called with an x index and uses three countdowns. Ground and plants spawn
 * every 40 calls, the far layer every 120 calls and the shaqiu piece every 80 calls, each with its
 * own x lead. Init resets the countdowns so that the first call spawns all three. Reset returns
 * every child to the pool before calling Init.
 */
using UnityEngine;
using AlnoLor;
namespace MainGame
{
    class BGGenerator
    {

        Transform _parent;
        GameObject _bgObj;

        /// <summary>
        /// Countdowns to the next spawn of each layer; 0 means spawn on the next GenBg call.
        /// </summary>
        int _bgSkipIndex;
        int _bgFarSkipIndex;
        int _bgShaqiuIndex;

        /// <summary>
        /// Stays true until the first shaqiu piece after Init, which uses its own pool key.
        /// </summary>
        bool _isShaqiuFirst;

        public BGGenerator(Transform parent)
        {
            _parent = parent;
            _bgObj = new GameObject("bg");
            _bgObj.transform.parent = _parent;
            
           
        }

        public void Init()
        {
            _bgSkipIndex = 0;
            _bgFarSkipIndex = 0;
            _bgShaqiuIndex = 0;
            _isShaqiuFirst = true;
        }

        public void Reset()
        {
            // The loop ends only once ClearUseQueue has taken every object with the first child's
            // name out of this container.
            while (_bgObj.transform.childCount > 0)
            {
                AlnoLorObjPool.instance.ClearUseQueue(_bgObj.transform.GetChild(0).name);
            }
            Init();
        }

        public void GenBg(int index)
        {
            // When the countdown is 0, a piece spawns and the countdown reloads to 39, giving one
            // ground piece per 40 calls. Ground is placed 20 units ahead, so index 100 puts it at
            // x 120.
            if (_bgSkipIndex == 0)
            {
                _bgSkipIndex = 39;
                GenGround(index + 20);
            }
            else
            {
                _bgSkipIndex--;
            }
            if (_bgFarSkipIndex == 0)
            {
                // The far layer reloads to 119, so it spawns once per 120 calls, 40 units ahead of
                // index.
                _bgFarSkipIndex = 119;
                GenBGFar(index + 40);
            }
            else
            {
                _bgFarSkipIndex--;
            }
            if (_bgShaqiuIndex == 0)
            {
                _bgShaqiuIndex = 79;
                GenShaqiu(index);
            }
            else
            {
                _bgShaqiuIndex--;
            }
        }

        public void GenShaqiu(int index)
        {
            var key = _isShaqiuFirst ? "shaqiu_01": "shaqiu";
            _isShaqiuFirst = false;
            var obj = AlnoLorObjPool.instance.GetObj(key);
            obj.transform.SetParent(_bgObj.transform);
            obj.transform.position = new Vector3(index, 0 , 0);
            obj.SetActive(true);
        }
        public void GenBGFar(int index)
        {
            var key = "yuanjing01";
            var obj = AlnoLorObjPool.instance.GetObj(key);
            obj.transform.SetParent(_bgObj.transform);
            // z 13 puts the far layer at a different depth from the ground pieces at z 0.
            obj.transform.position = new Vector3(index, -2, 13);
            obj.SetActive(true);
        }

        public void GenGround(int index)
        {
            var key = "ground_01";

           

            var obj = AlnoLorObjPool.instance.GetObj(key);
            obj.transform.SetParent(_bgObj.transform);
            obj.transform.position = new Vector3(index, 0, 0);
            obj.SetActive(true);

            // Plants spawn at the same x as each ground piece.
            key = "plants";
            obj = AlnoLorObjPool.instance.GetObj(key);
            obj.transform.SetParent(_bgObj.transform);
            obj.transform.position = new Vector3(index, 0, 0);
            obj.SetActive(true);
        }
    }
}
