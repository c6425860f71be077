/*
 * Groups message handlers for one owner so they can be switched on and off together through
 * LTEventCenter. Each binding records whether it is currently registered, which makes repeated
 * Regist or UnRegist calls harmless. Bindings that follow the container are registered only while
 * the container is on. The other bindings register when they are bound and stay registered from
 * then on.
 */
using System;
using System.Collections.Generic;
using AlnoLor.Event;

namespace AlnoLor.Event
{
    /// <summary>
    /// 容器里的一条消息绑定
    /// </summary>
    public class LTEventBinding
    {
        public readonly string name;
        public readonly Delegate handler;
        /// <summary>
        /// true: 随容器的RegistAll/UnRegistAll开关; false: 绑定即生效, 一直有效
        /// </summary>
        public readonly bool followRegist;

        /// <summary>
        /// Guards against adding the handler to the center, or removing it, twice.
        /// </summary>
        public bool isRegisted { get; private set; }

        public LTEventBinding(string name, Delegate handler, bool followRegist)
        {
            this.name = name;
            this.handler = handler;
            this.followRegist = followRegist;
        }

        public void Regist()
        {
            if (!isRegisted)
            {
                isRegisted = true;
                LTEventCenter._Add(name, handler);
            }
        }

        public void UnRegist()
        {
            if (isRegisted)
            {
                isRegisted = false;
                LTEventCenter._Remove(name, handler);
            }
        }
    }
}

namespace AlnoLor
{
    /// <summary>
    /// 消息容器: 先绑定, 注册后才收到消息, 可整体注销
    /// </summary>
    public class LTEventContainer
    {
        /// <summary>
        /// Bindings are never removed from this list; there is no unbind.
        /// </summary>
        private readonly List<LTEventBinding> _bindings = new List<LTEventBinding>();
        private bool _isRegisted;

        public void BindEvent(string name, Action handler, bool followRegist = true)
        {
            _Bind(new LTEventBinding(name, handler, followRegist));
        }

        public void BindEvent(string name, Action<object> handler, bool followRegist = true)
        {
            _Bind(new LTEventBinding(name, handler, followRegist));
        }

        private void _Bind(LTEventBinding binding)
        {
            _bindings.Add(binding);
            // A binding added after RegistAll registers at once; before RegistAll, only bindings
            // that do not follow register.
            if (_isRegisted || !binding.followRegist)
            {
                binding.Regist();
            }
        }

        public void RegistAll()
        {
            // Calls Regist on every binding; bindings already registered are skipped by their own
            // guard.
            _isRegisted = true;
            foreach (var binding in _bindings)
            {
                binding.Regist();
            }
        }

        public void UnRegistAll()
        {
            _isRegisted = false;
            foreach (var binding in _bindings)
            {
                // Bindings that do not follow are left registered, so they keep receiving messages
                // after UnRegistAll.
                if (binding.followRegist)
                {
                    binding.UnRegist();
                }
            }
        }
    }
}
