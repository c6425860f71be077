/*
 * Base component that sequences startup. Subclasses register tables in _SetLoadConfig, and
 * ConfigManager loads them. Subclasses then register UI in _SetPreLoadUI, UIManager preloads it,
 * and _OnGameStart runs last.
 */
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 游戏入口: 加载登记的配置, 预加载登记的UI, 然后开始游戏
    /// </summary>
    public class LTStart : MonoBehaviour
    {
        private void Start()
        {
            // Reading both instances creates the helper object and the timer manager, whose
            // constructor hooks into MonoHelper's update, before anything loads.
            MonoHelper helper = MonoHelper.instance;
            LTTimeManager timeManager = LTTimeManager.instance;

            _SetLoadConfig();
            ConfigManager.instance.LoadAll(_OnConfigLoaded);
        }

        private void _OnConfigLoaded()
        {
            _SetPreLoadUI();
            AlnoLor.UI.UIManager.instance.StartPreLoad(_OnGameStart);
        }

        /// <summary>
        /// 配置和UI都加载完成
        /// </summary>
        protected virtual void _OnGameStart()
        {
        }

        /// <summary>
        /// 登记需要加载的配置(ConfigManager.AddNeedLoadConfig)
        /// </summary>
        protected virtual void _SetLoadConfig()
        {
        }

        /// <summary>
        /// 登记需要预加载的UI(UIManager.PreLoad)
        /// </summary>
        protected virtual void _SetPreLoadUI()
        {
        }
    }
}
