/*
 * Main stage. Its constructor creates the game view, and OnEnter starts the tweening library and
 * sets up the game's managers and services before building that view. OnRuning passes every frame
 * on to the view. Nothing here sets _nextStage, so the base class never switches away from this
 * stage.
 */
using AlnoLor;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame.Stage
{
    /// <summary>
    /// 主阶段
    /// </summary>
    class Stage_Main : BaseStage
    {
        /// <summary>
        /// 游戏中
        /// </summary>
        private ViewGame _game;

        /// <summary>
        /// 主阶段
        /// </summary>
        /// <param name="owner"></param>
        public Stage_Main(MainLogic owner) : base(EStageType.MAIN, owner)
        {
            _game = new ViewGame();

        }

        protected override void FollowEvent()
        {

        }

        public override void OnEnter(BaseState exitState, object param)
        {
            // DOTween is initialised before base.OnEnter, ahead of everything else this entry sets
            // up.
            DG.Tweening.DOTween.Init();
            base.OnEnter(exitState, param);
            Debug.Log("游戏启动完成");


            //加载游戏的平台信息,需要第一个加载,因为对应了后面游戏中所有的语言信息
            GameManager gm = GameManager.instance;
            //初始化游戏广告
            GameServiceHelper.instance.Init();
            ADManager.instance.LoadBanner();
            ADManager.instance.LoadOtherAds();
            //游戏统计系统
            GlobalUnit.analytics = new LTAnalytics();
            GlobalUnit.analytics.Init();
            // SignManager reads GlobalUnit.netTimeManager in its constructor, so that must already
            // be set.
            GlobalUnit.signManager = new SignManager();

            GlobalUnit.guideManager = new GuideManager();
            GlobalUnit.gameConfig = new GameConfigManager();
            GlobalUnit.gameConfig.InitFromConfig();

            ShopManager.instance.InitAll();
            ShopManager.instance.LoadSaveData();


            // The view is built only after every manager above exists.
            _game.CreateAll();
            //友盟统计
            Umeng.Analytics.Start();
            Umeng.Analytics.SetLogEnabled(false);
        }
        public override void OnRuning(object param)
        {
            base.OnRuning(param);
            _game.ViewUpdate();
        }      
    }
}
