// Stand-in for the engine: Transform and RectTransform, with the hierarchy and world/local conversions (no scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        internal void AttachRaw(Transform p)
        {
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = p;
            if (p != null)
                p.children.Add(this);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var wp = position;
            var wr = rotation;
            bool was = gameObject.activeInHierarchy;
            AttachRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
            }
            if (was != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject, !was);
        }

        internal virtual void CopyLocalTo(Transform other)
        {
            other.localPos = localPos;
            other.localRot = localRot;
            other.localScale = localScale;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 position
        {
            // Parent scale is ignored here, whereas Unity scales localPosition by the parents'
            // scale.
            get { return parentT == null ? localPos : parentT.position + parentT.rotation * localPos; }
            set { localPos = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 point)
        {
            var d = point - position;
            if (d.sqrMagnitude > 1e-10f)
                rotation = Quaternion.LookRotation(d);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root => parentT == null ? this : parentT.root;

        public Transform Find(string n)
        {
            // Matches only a direct child with exactly this name; Unity's Find also accepts a path
            // such as a/b.
            return children.Find(c => c.name == n);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    /// <summary>A UI transform: anchoredPosition is the local x/y, sizeDelta the size; its screen rect is centred on its position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Centred as if the pivot were (0.5, 0.5); Unity places the rect by the pivot, and there
        /// sizeDelta equals the size only when the anchors meet.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal Rect ScreenRect => new Rect(position.x - sizeDelta.x / 2, position.y - sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal override void CopyLocalTo(Transform other)
        {
            base.CopyLocalTo(other);
            if (other is RectTransform rt)
                rt.sizeDelta = sizeDelta;
        }
    }
}
