// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy with local position,
// rotation and scale, and the world values worked out from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            var pos = position; var rot = rotation; var scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && !gameObject.isAsset) gameObject.scene = p.gameObject.scene;
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive && !gameObject.isAsset) EngineLoop.PropagateActive(gameObject, nowActive);
        }
        static float Div(float a, float b) => Math.Abs(b) < 1e-9f ? a : a / b;

        /// <summary>
        /// A transform with no parent does nothing on these sibling-order calls in this stub. Unity
        /// reorders the scene's root objects instead.
        /// </summary>
        public void SetAsLastSibling() { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Add(this); }
        public void SetAsFirstSibling() { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Insert(0, this); }
        public void SetSiblingIndex(int i) { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Insert(Math.Min(i, _parent.children.Count), this); }
        /// <summary>
        /// A root transform reports index 0 here, while Unity gives its position among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = localScale;
                for (var p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p.localScale);
                return s;
            }
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 v) { position += rotation * v; }
        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }

        internal IEnumerable<Component> FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy && !gameObject.isAsset) yield break;
            foreach (var c in gameObject.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (var child in children.ToList())
                foreach (var c in child.FindInChildren(type, includeInactive)) yield return c;
        }
        public new T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)FindInChildren(typeof(T), includeInactive).FirstOrDefault();
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false) => FindInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        /// <summary>
        /// Components on inactive objects are returned here. Unity's
        /// GetComponentInParent&lt;T&gt;() skips inactive objects by default.
        /// </summary>
        public new T GetComponentInParent<T>()
        {
            for (var t = this; t != null; t = t._parent)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        internal void DetachForDestroy() { _parent?.children.Remove(this); _parent = null; }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// In this stub, anchoredPosition is just the x and y of localPosition, with no anchors
        /// involved. Unity measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
