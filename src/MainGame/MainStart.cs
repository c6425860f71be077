/*
 * Game entry point built on LTStart. It overrides the base hooks to add the config tables to load,
 * including BoxStencilConfig for chests, and the UI windows to preload. When the game starts, it
 * creates MainLogic and enters its INIT stage. Each override calls the base version first, so the
 * framework's own configs and UI are kept.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.UI;


namespace MainGame
{
    public class MainStart : LTStart
    {
        private MainLogic _mainLogic;

        protected override void _OnGameStart()
        {
            base._OnGameStart();

            // MainLogic's constructor builds the stage machine and registers the update callbacks,
            // so Start can change state right away.
            _mainLogic = new MainLogic();
            _mainLogic.Start();
        }

        protected override void _SetLoadConfig()
        {
            base._SetLoadConfig();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.AudioStencilConfig>();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.PlayerStencilConfig>();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.ChipStencilConfig>();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.RideStencilConfig>();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.BoxStencilConfig>();
            AlnoLor.ConfigManager.instance.AddNeedLoadConfig<AutoGen.DisperseConfig>();
        }

        protected override void _SetPreLoadUI()
        {
            base._SetPreLoadUI();
            //Global UI
            AlnoLor.UI.UIManager.instance.PreLoad<UI_Notice>();

            AlnoLor.UI.UIManager.instance.PreLoad<UI_Idle>();
            AlnoLor.UI.UIManager.instance.PreLoad<UI_Fight>();
            AlnoLor.UI.UIManager.instance.PreLoad<UI_Dead>();
        }
    }
}
