/*
 * Generic component singleton: instance returns the copy adopted in Awake, or builds a GameObject
 * named after the type that is kept across scene loads. A later copy never replaces the first, and
 * subclasses that override Awake must call base.Awake to be adopted.
 */
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 单例组件: 没有实例时创建一个以类型命名的GameObject, 切换场景不销毁
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = (T)this;
            }
        }
    }
}
