/*
 * Scene-level MonoBehaviour that streams the level in columns ahead of the player. LevelGenerator,
 * ItemGenerator and BGGenerator each fill one integer x position per column under a shared
 * normalObj container. CreateFirstFloor lays down the first 25 columns and enables Update, which
 * then adds one column per frame while the player is within 20 units of the generated edge. It
 * also swaps between the normal scene and a randomly chosen reward prefab, and spawns scripted
 * items at offsets from the player.
 */
using UnityEngine;
using AlnoLor;
using DG.Tweening;
using AutoGen;

namespace MainGame
{
    public class WorldController : MonoBehaviour
    {
        public static WorldController instance
        {
            get;
            private set;
        }

        private LevelGenerator _levelGenerator;
        private ItemGenerator _itemGenerator;
        private BGGenerator _bgGenerator;

        [SerializeField] private SampleStickData[] _levelData;

        [HideInInspector]
        public Transform player;

        private GameObject _normalObj;
        [SerializeField]
        private GameObject[] _rewardObjs;
        private GameObject _cacheRewardObj;
        
        /// <summary>
        /// Distance in x that generation stays ahead of the player; also the ground start offset.
        /// </summary>
        private const int CONST_LENGTH = 20;
        /// <summary>
        /// Next x column to generate; every column below it has been built since the last reset.
        /// </summary>
        private int currentIndex;
        private bool _isInited;

        #region Init

        private void Awake()
        {
            // The static instance points to the most recently awoken controller.
            instance = this;
            _normalObj = new GameObject("normalObj");
            _normalObj.transform.parent = transform;
            _levelGenerator = new LevelGenerator(_normalObj.transform, _levelData);
            _itemGenerator = new ItemGenerator(_normalObj.transform);
            _bgGenerator = new BGGenerator(_normalObj.transform);
            // -1 leaves the editor at the platform default rate; builds target 60.
            Application.targetFrameRate = Application.isEditor ? -1 : 60;
            _isInited = false;
        }

        public void Init()
        {
            _levelGenerator.Init(false);
            _itemGenerator.Init();
            _bgGenerator.Init();
        }

        #region 与奖励场景相关的
        public void HideNormalScene()
        {
            _normalObj.SetActive(false);
        }

        public void ShowRewardScene()
        {
            // Random.Range with ints excludes the upper bound, so any index of _rewardObjs can be
            // chosen.
            _cacheRewardObj = Instantiate(_rewardObjs[Random.Range(0,_rewardObjs.Length)]);
            _cacheRewardObj.transform.position = new Vector3(5, 2, 0);
        }

        public void SwitchToNormal()
        {
            if (_cacheRewardObj != null)
            {
                Destroy(_cacheRewardObj);
            }
            // Reset(true) rebuilds the first floor, so returning from the reward scene restarts
            // generation at x 0.
            Reset(true);
            _normalObj.SetActive(true);
        }
        #endregion

        public void CreateFirstFloor()
        {
            currentIndex = 0;
            _bgGenerator.GenGround(-CONST_LENGTH);
            _bgGenerator.GenBGFar(-80);
            // Builds x 0 to 24, leaving currentIndex at 25.
            _GenNextFloor(25);
            _isInited = true;
        }
        #endregion

        private void Update()
        {
            if (player == null || !_isInited)
                return;
            // For example, with currentIndex 25, once player x exceeds 5 column 25 is built and
            // currentIndex becomes 26; at most one column is added per frame.
            if (player.position.x > currentIndex - CONST_LENGTH)
            {
                _GenNextFloor(1);
            }
        }

        //重置场景
        //切换场景到重置主场景
        public void Reset(bool isFromReward)
        {
            _levelGenerator.Reset(isFromReward);
            _bgGenerator.Reset();
            _itemGenerator.Reset();
            CreateFirstFloor();
        }

        #region Generate Item

        private void _GenNextFloor(int genLength)
        {
            for (int i = 0; i < genLength; i++)
            {
                int x = i + currentIndex;
                _levelGenerator.GenSticks(x);
                _itemGenerator.GenItem(x);
                _bgGenerator.GenBg(x);
            }
            currentIndex += genLength;
        }

        public void GenLieHeng(Vector3 position)
        {
            _itemGenerator.GenLieHeng(position);
        }
        public void GenRaceFish()
        {
            _itemGenerator.GenRaceFish(player.position + new Vector3(10, 0, 0));
        }
        /// <summary>
        /// Each checkpoint spawn is placed ahead of the player at a fixed y and z and sends
        /// OPEN_UI_Checkpoint with its own number, 1 to 3.
        /// </summary>
        public void GenBigFish()
        {
            Vector3 pos = player.position;
            pos.x += 60;
            pos.y = 8;
            pos.z = 25;
            _itemGenerator.GenBigFish(pos);
            LTEventCenter.SendNotify("OPEN_UI_Checkpoint", 1);
        }
        public void GenChenchuan()
        {
            Vector3 pos = player.position;
            pos.x += 30;
            pos.y = 0;
            pos.z = 0;
            _itemGenerator.GenChenchuan(pos);
            LTEventCenter.SendNotify("OPEN_UI_Checkpoint", 2);
        }
        public void GenYinwuluo()
        {
            Vector3 pos = player.position;
            pos.x += 50;
            pos.y = 1.7f;
            pos.z = 18.2f;
            _itemGenerator.GenYinwuluo(pos);
            LTEventCenter.SendNotify("OPEN_UI_Checkpoint", 3);
        }
        #endregion
    }
}
