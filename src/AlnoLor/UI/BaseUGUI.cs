/*
 * Drives one screen's lifecycle: Load instantiates its prefab once under the UI root canvas, then
 * Show and Hide move a four-value state through SHOWING to SHOWN and HIDING to HIDDEN. Subclasses
 * override the enter and hide animation methods and call the base version when their animation
 * ends, since that is where the state settles and the finish callback fires. Event listeners are
 * registered on show and removed on hide. Timers added through _AutoAddTimer are cancelled
 * whenever the screen starts showing or hiding.
 */
using System;
using System.Collections.Generic;
using AlnoLor.Res;
using UnityEngine;

namespace AlnoLor.UI
{
    /// <summary>
    /// Per-screen settings: the display name, the package path passed to the loader, the canvas
    /// sorting order, and the instantiated root once loaded.
    /// </summary>
    public class UIData
    {
        public string uiName;
        public string pkgName;
        public int sortOrder;
        public GameObject rootObj;
    }

    /// <summary>
    /// 界面基类: 加载预制体, 显示/隐藏流程, 自动移除的定时器
    /// </summary>
    public abstract class BaseUGUI
    {
        private enum EShowState
        {
            HIDDEN,
            SHOWING,
            SHOWN,
            HIDING,
        }

        protected UIData _uiData = new UIData();
        protected UISeeker _uiSeeker;
        protected LTEventContainer _eventContainer = new LTEventContainer();
        public Action _onPreShow;

        private EShowState _state = EShowState.HIDDEN;
        private bool _isLoading;
        private Action _onLoadedCB;
        private Action<BaseUGUI> _onShowFinished;
        private Action<BaseUGUI> _onHideFinished;
        private readonly List<int> _autoTimers = new List<int>();

        /// <summary>
        /// A failed load leaves rootObj null, so the screen counts as unloaded and can be loaded
        /// again later.
        /// </summary>
        public bool isLoaded
        {
            get { return _uiData.rootObj != null; }
        }

        /// <summary>
        /// 加载界面, immediate为true时同步加载
        /// </summary>
        public void Load(Action onLoaded, bool immediate)
        {
            if (isLoaded)
            {
                if (onLoaded != null)
                {
                    onLoaded();
                }
                return;
            }
            // Callbacks accumulate while a load is pending, so several callers waiting on the same
            // screen are all notified once.
            _onLoadedCB += onLoaded;
            if (immediate)
            {
                // The immediate path runs even when an async load is in flight; _OnPrefabLoaded
                // then instantiates once, and the late async result only flushes callbacks.
                _OnPrefabLoaded(LTABLoader.instance.LoadDataImmediate<GameObject>(_uiData.pkgName));
                return;
            }
            // A second async request while one is pending only adds its callback.
            if (_isLoading)
            {
                return;
            }
            _isLoading = true;
            LTABLoader.instance.LoadDataAsync(_uiData.pkgName, (ok, obj) =>
            {
                _isLoading = false;
                _OnPrefabLoaded(ok ? obj as GameObject : null);
            });
        }

        private void _OnPrefabLoaded(GameObject prefab)
        {
            // The guard keeps a late second result from creating a second instance.
            if (!isLoaded)
            {
                if (prefab == null)
                {
                    Debug.LogError(string.Format("[UI] load failed: {0} ({1})", _uiData.uiName, _uiData.pkgName));
                }
                else
                {
                    GameObject root = (GameObject)UnityEngine.Object.Instantiate(prefab, UIRoot.instance.viewParent);
                    root.name = _uiData.uiName;
                    // The instance starts inactive; Show activates it.
                    root.SetActive(false);
                    Canvas canvas = root.GetComponent<Canvas>();
                    if (canvas == null)
                    {
                        canvas = root.AddComponent<Canvas>();
                    }
                    // Override sorting lets each screen's sortOrder decide its draw order
                    // independently of the parent canvas.
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = _uiData.sortOrder;
                    _uiData.rootObj = root;
                    _OnLoaded();
                }
            }
            // Callbacks are taken and cleared before invoking, so a callback that calls Load again
            // starts a fresh list. They also run on failure, with isLoaded still false.
            Action cb = _onLoadedCB;
            _onLoadedCB = null;
            if (cb != null)
            {
                cb();
            }
        }

        public void Show(Action<BaseUGUI> onShowed)
        {
            // Showing an unloaded screen still calls onShowed, so callers waiting for completion
            // are not left waiting.
            if (!isLoaded)
            {
                Debug.LogError("[UI] show before loaded: " + _uiData.uiName);
                if (onShowed != null)
                {
                    onShowed(this);
                }
                return;
            }
            _RemoveAutoTimers();
            // Starting a show drops a pending hide callback; the show callback is replaced, not
            // combined.
            _onHideFinished = null;
            _onShowFinished = onShowed;
            _state = EShowState.SHOWING;
            _uiData.rootObj.SetActive(true);
            _eventContainer.RegistAll();
            if (_onPreShow != null)
            {
                _onPreShow();
            }
            _OnPreShow();
            // The base animation completes at once; an override delays completion until it calls
            // the base.
            _PlayEnterAnim();
        }

        public void Hide(Action<BaseUGUI> onHidden)
        {
            // Hiding an already hidden or unloaded screen reports completion immediately.
            if (!isLoaded || _state == EShowState.HIDDEN)
            {
                if (onHidden != null)
                {
                    onHidden(this);
                }
                return;
            }
            _onShowFinished = null;
            // Unlike show, hide callbacks are combined, so repeated Hide calls during one hide are
            // all answered.
            _onHideFinished += onHidden;
            // When already hiding, the animation is not started again.
            if (_state == EShowState.HIDING)
            {
                return;
            }
            _state = EShowState.HIDING;
            _RemoveAutoTimers();
            _PlayHideAnim();
        }

        protected virtual void _OnLoaded()
        {
        }

        protected virtual void _OnPreShow()
        {
        }

        protected virtual void _OnShowed()
        {
        }

        protected virtual void _OnHidden()
        {
        }

        /// <summary>
        /// 进场动画, 播完后调用基类实现
        /// </summary>
        protected virtual void _PlayEnterAnim()
        {
            // The state check makes a call that arrives after Hide has started do nothing.
            if (_state != EShowState.SHOWING)
            {
                return;
            }
            _state = EShowState.SHOWN;
            _OnShowed();
            Action<BaseUGUI> cb = _onShowFinished;
            _onShowFinished = null;
            if (cb != null)
            {
                cb(this);
            }
        }

        /// <summary>
        /// 退场动画, 播完后调用基类实现
        /// </summary>
        protected virtual void _PlayHideAnim()
        {
            if (_state != EShowState.HIDING)
            {
                return;
            }
            _state = EShowState.HIDDEN;
            _uiData.rootObj.SetActive(false);
            _eventContainer.UnRegistAll();
            _OnHidden();
            Action<BaseUGUI> cb = _onHideFinished;
            _onHideFinished = null;
            if (cb != null)
            {
                cb(this);
            }
        }

        /// <summary>
        /// 界面隐藏时自动移除的定时器, repeat小于等于0时一直重复
        /// </summary>
        protected int _AutoAddTimer(float seconds, Action callback, int repeat = -1)
        {
            // The returned id comes from LTTimeManager and is remembered so _RemoveAutoTimers can
            // cancel it; callers may also keep it.
            int id = LTTimeManager.instance.AddTimer(seconds, callback, repeat);
            _autoTimers.Add(id);
            return id;
        }

        private void _RemoveAutoTimers()
        {
            foreach (int id in _autoTimers)
            {
                LTTimeManager.instance.RemoveTimer(id);
            }
            _autoTimers.Clear();
        }
    }
}
