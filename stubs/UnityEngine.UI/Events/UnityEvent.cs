// Stands in for Unity's UnityEvent family: calls stored in a prefab (persistent), then listeners added in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object target;
        public string method;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        protected void InvokePersistent(object[] dynamicArgs)
        {
            if (calls == null)
                return;
            foreach (var call in calls.ToArray())
            {
                if (call == null || call.target == null || string.IsNullOrEmpty(call.method))
                    continue;
                object[] args;
                var m = FindMethod(call, dynamicArgs, out args);
                if (m == null)
                {
                    Debug.LogWarning("UnityEvent: no method " + call.method + " on " + call.target.GetType().Name);
                    continue;
                }
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static MethodInfo FindMethod(PersistentCall call, object[] dynamicArgs, out object[] args)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (var t = call.target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != call.method)
                        continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        args = null;
                        return m;
                    }
                    if (ps.Length == 1 && dynamicArgs.Length == 1 && (dynamicArgs[0] == null || ps[0].ParameterType.IsInstanceOfType(dynamicArgs[0])))
                    {
                        args = dynamicArgs;
                        return m;
                    }
                }
            }
            args = null;
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> _listeners;
        List<UnityAction> listeners { get { return _listeners ?? (_listeners = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var call in listeners.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> _listeners;
        List<UnityAction<T0>> listeners { get { return _listeners ?? (_listeners = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var call in listeners.ToArray())
                call(arg0);
        }
    }
}
