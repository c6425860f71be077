/*
 * Finds a descendant of a fixed root by relative path and returns it as a GameObject or as a
 * component of type T. When either the node or the component is missing, it logs an error and
 * returns null.
 */
using UnityEngine;

namespace AlnoLor.UI
{
    /// <summary>
    /// 按路径查找界面节点
    /// </summary>
    public class UISeeker
    {
        private Transform _root;

        public UISeeker(Transform root)
        {
            _root = root;
        }

        /// <summary>
        /// T为GameObject或组件
        /// </summary>
        public T SeekUI<T>(string path) where T : class
        {
            Transform trans = _root.Find(path);
            if (trans == null)
            {
                Debug.LogError(string.Format("[UISeeker] {0}/{1} not found", _root.name, path));
                return null;
            }
            // GameObject is not a component, so it is returned directly before GetComponent is
            // tried.
            if (typeof(T) == typeof(GameObject))
            {
                return trans.gameObject as T;
            }
            T cmp = trans.GetComponent(typeof(T)) as T;
            if (cmp == null)
            {
                Debug.LogError(string.Format("[UISeeker] {0}/{1} has no {2}", _root.name, path, typeof(T).Name));
            }
            return cmp;
        }
    }
}
