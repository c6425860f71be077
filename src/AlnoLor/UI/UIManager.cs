/*
 * Lazily creates one instance per screen type. On first access it also instantiates every concrete
 * UIMediator found in the loaded assemblies. Screens queued by PreLoad are loaded asynchronously
 * by StartPreLoad, which counts completions; after the last one it lets each mediator try to bind
 * its UI events, then calls back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace AlnoLor.UI
{
    /// <summary>
    /// 界面管理: 每种界面一个实例, 预加载, 启动时创建所有界面中介
    /// </summary>
    public class UIManager
    {
        private static UIManager _instance;
        public static UIManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIManager();
                    // _instance is set before mediators are created because mediator Setup binds
                    // screens through UIManager.instance; otherwise that access would build
                    // another manager.
                    _instance._CreateMediators();
                }
                return _instance;
            }
        }

        private readonly Dictionary<Type, BaseUGUI> _uiDict = new Dictionary<Type, BaseUGUI>();
        private readonly List<BaseUGUI> _preLoadList = new List<BaseUGUI>();
        private readonly List<UIMediator> _mediatorList = new List<UIMediator>();

        private UIManager()
        {
        }

        public T Get<T>() where T : BaseUGUI, new()
        {
            BaseUGUI ui;
            // Screens are keyed by exact type, so a subclass and its base get separate instances.
            if (!_uiDict.TryGetValue(typeof(T), out ui))
            {
                ui = new T();
                _uiDict.Add(typeof(T), ui);
            }
            return (T)ui;
        }

        public void PreLoad<T>() where T : BaseUGUI, new()
        {
            T ui = Get<T>();
            if (!_preLoadList.Contains(ui))
            {
                _preLoadList.Add(ui);
            }
        }

        /// <summary>
        /// 加载所有预加载的界面, 全部完成后回调
        /// </summary>
        public void StartPreLoad(Action onAllLoaded)
        {
            // The queue is copied and cleared first, so PreLoad calls made during loading go to a
            // later batch.
            BaseUGUI[] list = _preLoadList.ToArray();
            _preLoadList.Clear();
            int count = list.Length;
            Action onOneLoaded = () =>
            {
                // Example: three screens set count to 3, and the third completion brings it to 0
                // and runs the binding and callback. Load calls back on failure as well, so a
                // failed screen still counts.
                if (--count > 0)
                {
                    return;
                }
                foreach (var mediator in _mediatorList)
                {
                    mediator.TryBindUIEvent();
                }
                if (onAllLoaded != null)
                {
                    onAllLoaded();
                }
            };
            if (count == 0)
            {
                // With nothing queued, count is set to 1 so the single call drops it to 0 and
                // completes right away.
                count = 1;
                onOneLoaded();
                return;
            }
            foreach (var ui in list)
            {
                ui.Load(onOneLoaded, false);
            }
        }

        private void _CreateMediators()
        {
            List<Type> types = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    assemblyTypes = e.Types;
                }
                foreach (Type type in assemblyTypes)
                {
                    // Abstract types are skipped because they cannot be instantiated.
                    if (type != null && !type.IsAbstract && typeof(UIMediator).IsAssignableFrom(type))
                    {
                        types.Add(type);
                    }
                }
            }
            // Sorting by full name gives a fixed creation order regardless of assembly enumeration
            // order.
            types.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
            foreach (Type type in types)
            {
                // The true argument allows non-public parameterless constructors.
                UIMediator mediator = (UIMediator)Activator.CreateInstance(type, true);
                _mediatorList.Add(mediator);
                mediator.Setup();
            }
        }
    }
}
