/*
 * Builds upper and lower obstacle sticks from level segment data as the view advances. Each
 * segment has separate up and down lists of stick placements. GenSticks walks those lists,
 * spawning pooled sticks offset by a running start x, until the last placed stick reaches the
 * requested index. When a list runs out, the next segment is chosen at random, except during the
 * opening simple segments or guide mode, which use segment 0. The upper and lower tracks advance
 * with their own cursors but take the same next-segment choice, made at the start of each call.
 */
using UnityEngine;
using AlnoLor;

namespace MainGame
{
    class LevelGenerator
    {
        Transform _parent;
        GameObject _upObj;
        GameObject _downObj;

        const float CURVE_SCALE = 100f;
        SampleStickData[] _levelData;

        int _lastUseUpIndex;
        float _lastUpX = 0;
        float _startUpX = 0;
        int _lastUseDownIndex;
        float _lastDownX = 0;
        float _startDownX = 0;

        int _useLevelUpIndex;
        int _useLevelDownIndex;

        int _downSkipIndex;

        int _dropSkipIndex = 5;

        /// <summary>
        /// Simple segments still to go. Init sets it to 2 normally or 0 after a reward, and only
        /// the upper track decrements it.
        /// </summary>
        int _stepSimple = 10;

        int _lastDownIndex;
        int _lastUpIndex;

        public LevelGenerator(Transform parent, SampleStickData[] levelData)
        {
            _parent = parent;
            _levelData = levelData;
            _upObj = new GameObject("up");
            _upObj.transform.parent = _parent;
            _downObj = new GameObject("down");
            _downObj.transform.parent = _parent;
            

            
        }

        public void Init(bool isFromReward)
        {
            _lastUseUpIndex = 0;
            _lastUseDownIndex = 0;
            _lastUpX = 0;
            _lastDownX = 0;
            _useLevelUpIndex = 0;
            _useLevelDownIndex = 0;
            _startUpX = 0;
            _startDownX = 0;
            _lastUpIndex = 0;
            _lastDownIndex = 0;
            if (isFromReward)
            {
                _stepSimple = 0;
            }
            else
            {
                _stepSimple = 2;
            }
        }

        public void Reset(bool isFromReward)
        {
            // Every up and down stick returns to the pool before Init, so no old sticks remain
            // when generation restarts from x 0.
            while (_upObj.transform.childCount > 0)
            {
                AlnoLorObjPool.instance.ClearUseQueue(_upObj.transform.GetChild(0).name);
            }
            while (_downObj.transform.childCount > 0)
            {
                AlnoLorObjPool.instance.ClearUseQueue(_downObj.transform.GetChild(0).name);
            }
            Init(isFromReward);
        }

        public void GenSticks(int index)
        {
            // Int Random.Range excludes the length, so any segment can be picked. The choice is
            // made once per call and shared by both tracks.
            int newIndex = Random.Range(0, _levelData.Length);
            if (_stepSimple > 0)
            {
                newIndex = 0;
            }
            if (GameManager.instance.isGuide)
            {
                newIndex = 0;
            }

            var upData = _levelData[_useLevelUpIndex];
            // Sticks spawn until the last placed x reaches index, so one call may add several
            // sticks or none.
            while (_lastUpX < index)
            {
                var stickData = upData.upList[_lastUpIndex];
                var stickObj = AlnoLorObjPool.instance.GetObj(string.Format("upStick_0{0}", stickData.stickIndex));
                stickObj.transform.SetParent(_upObj.transform);
                stickObj.transform.position = stickData.position + new Vector3(_startUpX, 0, 0);
                stickObj.SetActive(true);
                
                _lastUpIndex++;
                if (_lastUpIndex >= upData.upList.Length)
                {
                    // The next segment is offset by the last stick's x in this one, chaining
                    // segments end to end. For example, start 0 with a final stick at 30 gives the
                    // next start 30.
                    _startUpX = stickData.position.x + _startUpX;
                    _useLevelUpIndex = newIndex;
                    _stepSimple--;
                    upData = _levelData[_useLevelUpIndex];
                    _lastUpIndex = 0;
                }

                // Progress is tracked by placed world x, which includes the segment offset.
                _lastUpX = stickObj.transform.position.x;
                
            }

            // The lower track repeats the upper loop with its own cursor and offset and does not
            // change _stepSimple.
            var downData = _levelData[_useLevelDownIndex];
            while (_lastDownX < index)
            {
                var stickData = downData.downList[_lastDownIndex];
                var stickObj = AlnoLorObjPool.instance.GetObj(string.Format("downStick_0{0}", stickData.stickIndex));
                stickObj.transform.SetParent(_downObj.transform);
                stickObj.transform.position = stickData.position + new Vector3(_startDownX, 0, 0);
                stickObj.SetActive(true);

                _lastDownIndex++;
                if (_lastDownIndex >= downData.downList.Length)
                {
                    _startDownX = stickData.position.x + _startDownX;
                    _useLevelDownIndex = newIndex;
                    downData = _levelData[_useLevelDownIndex];
                    _lastDownIndex = 0;
                }
               
                _lastDownX = stickObj.transform.position.x;
            }
        }
    }
}
