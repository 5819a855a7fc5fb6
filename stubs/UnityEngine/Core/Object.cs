// Stand-in for UnityEngine's Object: base of all engine objects, with Unity's "fake null"
// (a destroyed object compares equal to null), Instantiate, deferred Destroy, DontDestroyOnLoad.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_nNextId;
        readonly int nId = ++s_nNextId;
        string strName = "";
        internal bool bDestroyed;

        public virtual string name { get { return strName; } set { strName = value ?? ""; } }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return nId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.bDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        // Deferred to the end of the frame, like Unity.
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.bKeepOnLoad = true;
        }
    }
}
