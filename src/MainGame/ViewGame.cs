/*
 * Loads every prefab the level needs in one batch, then builds the scene step by step in a
 * coroutine. CreateAll queues the asset paths and starts the load. When all have arrived,
 * _LoadAllEnumerator creates the AudioManager and registers pooled templates for floors, scenery,
 * pickups and fish. It also instantiates the world, light, camera and player, and links the
 * player's transform into pickups, fish and the world. It ends by wrapping the player in a
 * ModelPlayer and sending OPEN_IDLE_UI, after which ViewUpdate drives that model every frame. Any
 * path fetched in the coroutine must also be queued in CreateAll.
 */
using AlnoLor;
using AlnoLor.Res;
using System.Collections;
using UnityEngine;

namespace MainGame
{
    class ViewGame
    {
        private const string WORLD_PATH = "Assets/data/prefab/world.prefab";
        private const string LIGHT_PATH = "Assets/data/prefab/light.prefab";
        private const string CAMERA_PATH = "Assets/data/prefab/fcamera.prefab";
        private const string PLAYER_PATH = "Assets/data/prefab/player.prefab";
        private ModelPlayer _player;

        private const string COIN_PATH = "Assets/data/prefab/items/coin.prefab";
        private const string ENERGY_PATH = "Assets/data/prefab/items/energy.prefab";
        /// <summary>
        /// Numbered paths are filled with a 1-based index, so index 1 gives raceFish01.prefab. The
        /// yu and stick paths follow the same pattern.
        /// </summary>
        private const string RACE_FISH = "Assets/data/prefab/items/raceFish0{0}.prefab";

        private const string DOWN_STICK_PATH = "Assets/data/prefab/[floors]/downStick_0{0}.prefab";
        private const int DOWN_COUNT = 5;

        private const string UP_STICK_PATH = "Assets/data/prefab/[floors]/upStick_0{0}.prefab";
        private const int UP_COUNT = 5;

        private const string BG_PLANTS_PATH = "Assets/data/prefab/[bg]/water_plants.prefab";
        private const string BG_GROUND_PATH = "Assets/data/prefab/[bg]/ground_01.prefab";
        private const string LIEHEN_PATH    = "Assets/data/prefab/items/liehen.prefab";

        //鱼
        private const string YU_PATH        = "Assets/data/prefab/items/yu_0{0}.prefab";
        private const string BIG_FISH_PATH  = "Assets/data/prefab/items/bigFish.prefab";

        //银芜萝
        private const string YINWULUO_PATH  = "Assets/data/prefab/items/yinwuluo.prefab";
        //沉船
        private const string CHENCHUAN_PATH = "Assets/data/prefab/items/chenchuan.prefab";

        private const string BG_FAR         = "Assets/data/prefab/[bg]/yuanjing01.prefab";

        private const string SHAQIU01_PATH  = "Assets/data/prefab/[bg]/shaqiu_01.prefab";
        private const string SHAQIU_PATH    = "Assets/data/prefab/[bg]/shaqiu.prefab";

        private const string EAT_COIN = "Assets/data/prefab/items/cjb.prefab";
        private const string EAT_FISH = "Assets/data/prefab/items/dise.prefab";

        private LTEventContainer _eventContainer;
        public ViewGame()
        {
            _eventContainer = new LTEventContainer();
        }

        public void CreateAll()
        {
            _eventContainer.RegistAll();

            LTMultiLoader l_multiLoader = new LTMultiLoader();
            l_multiLoader.AddLoadData(WORLD_PATH);
            l_multiLoader.AddLoadData(LIGHT_PATH);
            l_multiLoader.AddLoadData(CAMERA_PATH);
            l_multiLoader.AddLoadData(PLAYER_PATH);
            l_multiLoader.AddLoadData(COIN_PATH);
            l_multiLoader.AddLoadData(BG_PLANTS_PATH);
            l_multiLoader.AddLoadData(BG_GROUND_PATH);
            l_multiLoader.AddLoadData(LIEHEN_PATH);
            l_multiLoader.AddLoadData(ENERGY_PATH);
            // Race fish 01 to 03 are queued here and pooled near the end of the coroutine with the
            // same 1-based index.
            for(int i = 0; i < 3; i++)
            {
                l_multiLoader.AddLoadData(string.Format(RACE_FISH, i+1));
            }
            l_multiLoader.AddLoadData(CHENCHUAN_PATH);
            l_multiLoader.AddLoadData(YINWULUO_PATH);
            l_multiLoader.AddLoadData(BIG_FISH_PATH);
            l_multiLoader.AddLoadData(BG_FAR);
            l_multiLoader.AddLoadData(SHAQIU_PATH);
            l_multiLoader.AddLoadData(SHAQIU01_PATH);

            l_multiLoader.AddLoadData(EAT_COIN);
            l_multiLoader.AddLoadData(EAT_FISH);


            // Only yu_01 and yu_02 are queued, matching the two fish pooled later.
            for (int i = 1; i <= 2; i++)
            {
                l_multiLoader.AddLoadData(string.Format(YU_PATH, i));
            }

            // Sticks 01 to 05 of each kind are queued here, and the coroutine pools the same five.
            for (int i = 0; i < DOWN_COUNT; i++)
            {
                l_multiLoader.AddLoadData(string.Format(DOWN_STICK_PATH, i+1));
            }

            for (int i = 0; i < UP_COUNT; i++)
            {
                l_multiLoader.AddLoadData(string.Format(UP_STICK_PATH, i + 1));
            }

            // _OnAllLoaded runs once every queued path has finished.
            l_multiLoader.StartLoad(_OnAllLoaded, null);
        }

        private void _OnAllLoaded(LTMultiLoader l)
        {
            // ViewGame is not a MonoBehaviour, so the build coroutine runs on MonoHelper's
            // instance.
            MonoHelper.instance.StartCoroutine(_LoadAllEnumerator(l));
        }

        private IEnumerator _LoadAllEnumerator(LTMultiLoader l)
        {
            // Each yield return null ends the frame, spreading instantiation and pool setup over
            // many frames instead of one long stall.
            yield return null;
            GlobalUnit.audioManager = new AudioManager();
            // The config must be installed before InitObj and the preloads, because preloading
            // looks ids up in it. Preloads are asynchronous, so these clips may still be loading
            // when play starts.
            GlobalUnit.audioManager.InitConfig(ConfigManager.instance.GetConfig<AutoGen.AudioStencilConfig>());
            GlobalUnit.audioManager.InitObj();
            yield return null;
            GlobalUnit.audioManager.PreloadAudios(AudioIDs.BUTTON, AudioIDs.BUY_COIN, AudioIDs.GOT_COIN, AudioIDs.EAT_COIN_1,
                AudioIDs.EAT_COIN_2, AudioIDs.EAT_COIN_3, AudioIDs.EAT_ENERGY, AudioIDs.EAT_FISH, AudioIDs.RIDE_JUMP,
                AudioIDs.MERGE_RIDE, AudioIDs.RIDE_SHOW, AudioIDs.GAME_OVER, AudioIDs.NEW_SCORE, AudioIDs.DEAD_BG,
                AudioIDs.GAME_BG, AudioIDs.OPEN_CHEST, AudioIDs.CHECK_POINT);

            yield return null;
            // The world is instantiated now but initialised only near the end, once its player
            // reference is set.
            WorldController l_world = l.GetInstance(WORLD_PATH).GetComponent<WorldController>();
            for (int i = 0; i < DOWN_COUNT; i++)
            {
                var cacheName = string.Format(DOWN_STICK_PATH, i+1);
                var cacheDownStick = l.GetObj(cacheName) as GameObject;
                // CacheAndReplaceMat runs on each stick template before it is handed to the pool,
                // and the pool entry is named after the prefab's own name.
                LTMatShareHelper.instance.CacheAndReplaceMat(cacheDownStick);
                AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(cacheDownStick.name, cacheDownStick, 3, 5));
                yield return null;
            }

            for (int i = 0; i < UP_COUNT; i++)
            {
                var cacheUpStick = l.GetObj(string.Format(UP_STICK_PATH, i + 1)) as GameObject;
                LTMatShareHelper.instance.CacheAndReplaceMat(cacheUpStick);
                AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(cacheUpStick.name, cacheUpStick, 10, 20));
                yield return null;
            }


            // This and the later entries pass no name, unlike the sticks and the plants entry,
            // which uses the fixed key "plants".
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(BG_GROUND_PATH) as GameObject, 2, 4));
            yield return null;

            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(EAT_COIN) as GameObject, 1, 1));
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(EAT_FISH) as GameObject, 1, 1));
            yield return null;

            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData("plants",l.GetObj(BG_PLANTS_PATH) as GameObject, 2, 2));
            yield return null;


            l.GetInstance(LIGHT_PATH);
            GlobalUnit.followCamera = l.GetInstance(CAMERA_PATH).GetComponent<FollowCamera>();
            //生成玩家
            var l_player = l.GetInstance(PLAYER_PATH).GetComponent<PlayerController>();
            // The player starts at x 0, y 7.5 and becomes the camera's follow target.
            l_player.transform.position = new UnityEngine.Vector3(0, 7.5f, 0);

            GlobalUnit.followCamera.m_target = l_player;

            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(BG_FAR) as GameObject, 2, 2));

            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(SHAQIU_PATH) as GameObject, 2, 2));


            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(SHAQIU01_PATH) as GameObject, 2, 2));


            yield return null;
            // The coin and energy templates both carry GameCoin, and each gets the player
            // transform set before it enters the pool. The fish and race fish below follow the
            // same order, so the player must be created before this point.
            var l_coin = (l.GetObj(COIN_PATH) as GameObject).GetComponent<GameCoin>();
            l_coin.targetPlayer = l_player.transform;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l_coin.gameObject, 50, 50));

            yield return null;
            var l_energy = (l.GetObj(ENERGY_PATH) as GameObject).GetComponent<GameCoin>();
            l_energy.targetPlayer = l_player.transform;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l_energy.gameObject, 50, 50));
            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(LIEHEN_PATH) as GameObject, 2, 4));

            yield return null;
            for (int i = 1; i <= 2; i++)
            {
                var fishObj = (l.GetObj(string.Format(YU_PATH,i)) as GameObject).GetComponent<FishObj>() ;
                fishObj._playerObj = l_player.transform;
                AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(fishObj.gameObject, 2, 10));
            }
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(BIG_FISH_PATH) as GameObject, 1, 1));
            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(CHENCHUAN_PATH) as GameObject, 1, 1));
            yield return null;
            AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(l.GetObj(YINWULUO_PATH) as GameObject, 1, 1));
            yield return null;

            for(int i = 0; i < 3; i++)
            {
                var raceFish = (l.GetObj(string.Format(RACE_FISH, 1+i)) as GameObject).GetComponent<GameRaceFish>();
                raceFish.playerTrans = l_player.transform;
                AlnoLorObjPool.instance.AddObjPool(new AlnoLorObjPollData(raceFish.gameObject, 1, 1));
            }

            yield return null;
            // The world gets its player before Init and CreateFirstFloor run, and by then every
            // pool is registered.
            l_world.player = l_player.transform;
            l_world.Init();
            l_world.CreateFirstFloor();


            yield return null;
            l_player.isMainPlayer = true;
            // The player's look and ride come from the current selections held by ShopManager and
            // RideManager.
            l_player.LoadPlayer(ShopManager.instance.currentPlayer);
            yield return null;
            l_player.LoadRide(RideManager.instance.currentRide);
            yield return null;

            // _player is assigned before Init, and ViewUpdate checks isInited, so Update never
            // runs on a model that is not yet initialised.
            _player = new ModelPlayer(l_player);
            yield return null;
            _player.Init();
            yield return null;

            // The idle UI opens only after the whole scene and the player model are ready.
            AlnoLor.LTEventCenter.SendNotify(UI.NtMessage.OPEN_IDLE_UI);


        }

        /// <summary>
        /// Does nothing until the coroutine has created and initialised the player model.
        /// </summary>
        public void ViewUpdate()
        {
            if(_player == null || !_player.isInited)
            {
                return;
            }
            _player.Update();
        }
    }
}
