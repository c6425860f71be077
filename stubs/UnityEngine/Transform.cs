// Stands in for the Unity engine's Transform and RectTransform: the hierarchy and local/world placement.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Vector3 _lp;
        [NonSerialized] internal Quaternion _lr = Quaternion.identity;
        [NonSerialized] internal Vector3 _ls = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        internal virtual void CopyFrom(Transform src) { _lp = src._lp; _lr = src._lr; _ls = src._ls; }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => _children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count) throw new UnityException("Transform child out of bounds");
            return _children[index];
        }
        public bool IsChildOf(Transform p) { for (var t = this; !(t is null); t = t._parent) if (ReferenceEquals(t, p)) return true; return false; }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t._children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            if (!(p is null) && p.IsChildOf(this)) { Debug.LogError("Cannot make " + name + " a child of itself or its descendant"); return; }
            var go = gameObject;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (_parent is null) SceneManager.roots.Remove(go); else _parent._children.Remove(this);
            _parent = p;
            if (!(p is null)) p._children.Add(this);
            else if (!go._isAsset) SceneManager.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                _ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            Lifecycle.Changed(go);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            // A root object stays where it is in this stub, while Unity also reorders root objects
            // among the scene's roots.
            if (_parent is null) return;
            var list = _parent._children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }
        public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => _parent is null ? _lp : _parent.TransformPoint(_lp);
            set => _lp = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? _lr : _parent.rotation * _lr;
            set => _lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent is null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = _lp + _lr * Vector3.Scale(_ls, p);
            return _parent is null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(_parent is null)) p = _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(_lr) * (p - _lp), _ls);
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void Rotate(Vector3 euler) => _lr = _lr * Quaternion.Euler(euler);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
    }

    // anchoredPosition is the local position (the anchor reference point sits at the parent's pivot).
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        [NonSerialized] Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r) _sizeDelta = r._sizeDelta;
        }

        /// <summary>
        /// The size is only stored and copied here and drives no rect, layout or drawing, unlike
        /// Unity, where it sizes the rect against its anchors.
        /// </summary>
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 anchoredPosition { get => _lp; set => _lp = new Vector3(value.x, value.y, _lp.z); }
        public Vector3 anchoredPosition3D { get => _lp; set => _lp = value; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam is null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
