/*
 * First stage of the game. On entry it starts the logo animation and sets MAIN as the next stage,
 * so the following OnRuning switches to the main stage without waiting for the logo callback.
 */
using AlnoLor;
using AlnoLor.Res;
using AlnoLor.UI;
using UnityEngine;

namespace MainGame.Stage
{
    /// <summary>
    /// 游戏的初始阶段
    /// </summary>
    class Stage_Init : BaseStage
    {
        private const string DOWNLOAD_URL_CACHER = "http://192.168.10.75/res";
        private LTLocalVersion _serverCacherVersion;
        public Stage_Init(MainLogic owner) : base(EStageType.INIT, owner)
        {
        }

        private string _downloadUrl
        {
            get
            {
                // Joins the cache base, the pulljump folder and the platform folder. On Android,
                // for example, this is the base plus "/pulljump/" plus LTResCommon.Path_Android
                // plus "/".
                return string.Format("{0}/pulljump/{1}/", DOWNLOAD_URL_CACHER, _platformIdentify);
            }
        }

        private string _platformIdentify
        {
            get
            {
                // Platforms other than the Android, iPhone and Windows players get "NA".
                switch (UnityEngine.Application.platform)
                {
                    case RuntimePlatform.Android: return LTResCommon.Path_Android;
                    case RuntimePlatform.IPhonePlayer: return LTResCommon.Path_IOS;
                    case RuntimePlatform.WindowsPlayer: return LTResCommon.Path_PC;
                }
                return "NA";
            }
        }

        private string _versionUrl
        {
            get
            {
                // Adds the local version file name directly after the trailing slash of
                // _downloadUrl.
                return string.Format("{0}{1}", _downloadUrl, LTResCommon.localVersionName);
            }
        }

        protected override void FollowEvent()
        {
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);

            _StartRealLoad();
 
            _nextStage = EStageType.MAIN;
        }

        private void _StartRealLoad()
        {
            UIRoot.instance.StartPlayLogo(_OnLogoPlayed);
        }

        private void _OnLogoPlayed()
        {

        }



    }
}
