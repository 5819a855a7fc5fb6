// Stand-in for UnityEngine's Transform, RectTransform and Space: the parent/child hierarchy with
// local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self exists here, while Unity's Space also has World.
    /// </summary>
    public enum Space { Self }

    public class Transform : Component
    {
        internal readonly List<Transform> lt = new List<Transform>();
        Transform aParent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return aParent; } }
        public Transform root { get { Transform t = this; while (t.aParent != null) t = t.aParent; return t; } }
        public int childCount { get { return lt.Count; } }
        public Transform GetChild(int index) { return lt[index]; }
        /// <summary>
        /// For an object with no parent this does nothing, while Unity reorders it among the
        /// scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (aParent == null) return;
            aParent.lt.Remove(this);
            aParent.lt.Insert(System.Math.Clamp(index, 0, aParent.lt.Count), this);
        }

        // Path "a/b/c" of descendants by name.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.lt) if (c.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == aParent) return;
            for (Transform t = p; t != null; t = t.aParent) if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool bWas = aGameObject.activeInHierarchy;
            aParent?.lt.Remove(this);
            aParent = p;
            p?.lt.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Reparented(aGameObject, bWas);
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position
        {
            get { return aParent == null ? localPosition : aParent.TransformPoint(localPosition); }
            set { localPosition = aParent == null ? value : aParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return aParent == null ? localRotation : aParent.rotation * localRotation; }
            set { localRotation = aParent == null ? value : Inverse(aParent.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get { return aParent == null ? localScale : Mul(aParent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Mul(localScale, p) + localPosition;
            return aParent == null ? v : aParent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (aParent != null) p = aParent.InverseTransformPoint(p);
            Vector3 v = Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        /// <summary>
        /// relativeTo is ignored, so the move is always along this transform's own axes, as with
        /// Unity's Space.Self. Unity's Space.World would move along the world axes instead.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += TransformDirection(translation);
        }
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        // Swaps this transform for another kind (Transform -> RectTransform) keeping its place.
        internal void ReplaceWith(Transform t)
        {
            t.aGameObject = aGameObject;
            t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
            t.aParent = aParent;
            if (aParent != null) aParent.lt[aParent.lt.IndexOf(this)] = t;
            foreach (Transform c in lt) { c.aParent = t; t.lt.Add(c); }
            lt.Clear();
            aGameObject.lt[0] = t;
            aGameObject.aTransform = t;
        }
    }

    public class RectTransform : Transform
    {
        // The anchors sit at the parent's centre: anchoredPosition is the local x, y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        // Set by the data's "stretch": the anchors are the parent's corners, so the rect covers its parent.
        public bool stretch;
    }
}
