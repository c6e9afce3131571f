// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform.
// A world position is the parent's world position plus the local position (no rotation or scale applied to children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;
        [SerializeField] Vector3 localPosition_;
        [SerializeField] Vector3 localEulerAngles_;
        [SerializeField] Vector3 localScale_ = Vector3.one;

        internal void Take(Transform other)
        {
            gameObject_ = other.gameObject_;
            parent_ = other.parent_;
            localPosition_ = other.localPosition_;
            localEulerAngles_ = other.localEulerAngles_;
            localScale_ = other.localScale_;
            children.AddRange(other.children);
            foreach (var child in children) child.parent_ = this;
            if (parent_ != null) parent_.children[parent_.children.IndexOf(other)] = this;
            else Engine.Roots[Engine.Roots.IndexOf(other)] = this;
        }

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public Transform root => parent_ == null ? this : parent_.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this); else Engine.Roots.Remove(this);
            parent_ = p;
            if (p != null) p.children.Add(this); else Engine.Roots.Add(this);
            // Only the world position is kept here, unlike Unity, where worldPositionStays also
            // keeps the world rotation and scale by changing the local ones.
            if (worldPositionStays) position = world;
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) Engine.Awaken(gameObject);
            if (wasActive && !isActive) Engine.Disable(gameObject);
        }

        public Vector3 localPosition { get => localPosition_; set => localPosition_ = value; }
        public Vector3 position
        {
            get => parent_ == null ? localPosition_ : parent_.position + localPosition_;
            set => localPosition_ = parent_ == null ? value : value - parent_.position;
        }
        public Vector3 localEulerAngles { get => localEulerAngles_; set => localEulerAngles_ = value; }
        public Vector3 eulerAngles
        {
            get => parent_ == null ? localEulerAngles_ : parent_.eulerAngles + localEulerAngles_;
            set => localEulerAngles_ = parent_ == null ? value : value - parent_.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles_); set => localEulerAngles_ = value.eulerAngles; }
        public Vector3 localScale { get => localScale_; set => localScale_ = value; }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale_;
                for (Transform t = parent_; t != null; t = t.parent_) s = new Vector3(s.x * t.localScale_.x, s.y * t.localScale_.y, s.z * t.localScale_.z);
                return s;
            }
        }

        /// <summary>The x axis of the object in world space (turned about z only); setting it turns the object about z.</summary>
        public Vector3 right
        {
            get { float a = eulerAngles.z * Mathf.PI / 180; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); }
            set { Vector3 e = eulerAngles; e.z = (float)(System.Math.Atan2(value.y, value.x) * 180 / System.Math.PI); eulerAngles = e; }
        }
        /// <summary>
        /// The relativeTo argument is ignored, so the move is always along world axes, unlike
        /// Unity, where the default Space.Self moves along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += translation; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var child in current.children) if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }
        public Transform FindChild(string name) => Find(name);

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parent_) if (t == p) return true;
            return false;
        }

        List<Transform> Siblings => parent_ != null ? parent_.children : Engine.Roots;
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(Siblings.Count); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This maps straight to localPosition and ignores anchors and pivot, unlike Unity, where
        /// the value is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The size comes from sizeDelta alone, unlike Unity, where anchors that are apart add a
        /// share of the parent's size to it.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
