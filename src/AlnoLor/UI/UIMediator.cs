/*
 * Groups the screens one feature needs and opens or closes them together. Setup binds the screens
 * and registers messages, and screen events are bound once, only after every bound screen is
 * loaded. _SwitchAll shows or hides every screen and counts completions under a serial number.
 * When a new switch starts, completions from the old one are ignored, and only the latest switch
 * fires _OnAllUIShowed or _OnAllUIHide.
 */
using System;
using System.Collections.Generic;

namespace AlnoLor.UI
{
    /// <summary>
    /// 界面中介: 绑定界面, 注册消息, 统一打开/关闭所绑定的界面
    /// </summary>
    public abstract class UIMediator
    {
        private readonly List<BaseUGUI> _uiList = new List<BaseUGUI>();
        private bool _isOpened;
        private bool _isUIEventBinded;
        private int _serial;
        private int _waitCount;

        protected bool _isShowed;

        /// <summary>
        /// 由UIManager在创建时调用
        /// </summary>
        public void Setup()
        {
            _OnBindUI();
            _OnRegistMsg();
        }

        /// <summary>
        /// 所绑定的界面都已加载时, 绑定一次界面事件
        /// </summary>
        public void TryBindUIEvent()
        {
            if (_isUIEventBinded)
            {
                return;
            }
            foreach (var ui in _uiList)
            {
                // Any unloaded screen postpones binding; the preload completion and _OnOpenUI both
                // call this again later.
                if (!ui.isLoaded)
                {
                    return;
                }
            }
            _isUIEventBinded = true;
            _OnBindUIEvent();
        }

        protected abstract void _OnBindUI();

        protected virtual void _OnRegistMsg()
        {
        }

        protected virtual void _OnBindUIEvent()
        {
        }

        protected T _BindUI<T>() where T : BaseUGUI, new()
        {
            T ui = UIManager.instance.Get<T>();
            // Binding the same type twice keeps one entry, since Get returns the shared instance.
            if (!_uiList.Contains(ui))
            {
                _uiList.Add(ui);
            }
            return ui;
        }

        protected T _GetUI<T>() where T : BaseUGUI
        {
            foreach (var ui in _uiList)
            {
                // Returns the first bound screen assignable to T, or null when there is none.
                T t = ui as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        protected void _RegistMsg(string msg, Action<object> handler)
        {
            LTEventCenter.Regist(msg, handler);
        }

        protected void _RegistMsg(string msg, Action handler)
        {
            LTEventCenter.Regist(msg, handler);
        }

        protected virtual void _OnOpenUI(object o)
        {
            foreach (var ui in _uiList)
            {
                // Synchronous loads instantiate each screen, if possible, before events are bound
                // and the screens are shown.
                ui.Load(null, true);
            }
            TryBindUIEvent();

            _SwitchAll(true);
        }

        protected virtual void _OnCloseUI(object o)
        {
            _CloseAllUI();
        }

        protected void _CloseAllUI()
        {
            // Closing when not opened does nothing, and no hide handler fires.
            if (!_isOpened)
            {
                return;
            }
            _SwitchAll(false);
        }

        /// <summary>
        /// 打开或关闭所有界面, 全部完成后回调一次; 中途再次切换时旧的回调作废
        /// </summary>
        private void _SwitchAll(bool isOpen)
        {
            _isOpened = isOpen;
            _isShowed = false;
            // Each switch takes a new serial; callbacks capture it so only the latest switch is
            // counted.
            int serial = ++_serial;
            _waitCount = _uiList.Count;
            // Iterating a copy and checking the serial stop the loop if a completion callback
            // started another switch during this one.
            foreach (var ui in _uiList.ToArray())
            {
                if (serial != _serial)
                {
                    break;
                }
                if (isOpen)
                {
                    ui.Show(v => _OnUIFinished(serial));
                }
                else
                {
                    ui.Hide(v => _OnUIFinished(serial));
                }
            }
        }

        private void _OnUIFinished(int serial)
        {
            // Example: two screens set _waitCount to 2. The first matching finish makes it 1 and
            // returns, and the second makes it 0 and runs the final handler. Stale serials return
            // before touching the count, and with no bound screens no finish arrives.
            if (serial != _serial || --_waitCount > 0)
            {
                return;
            }
            // _isShowed becomes true only here, after all shows finish; each switch resets it
            // first.
            if (_isOpened)
            {
                _isShowed = true;
                _OnAllUIShowed();
            }
            else
            {
                _OnAllUIHide();
            }
        }

        protected virtual void _OnAllUIShowed()
        {
        }

        protected virtual void _OnAllUIHide()
        {
        }
    }
}
