// Stand-in for UnityEngine's GameObject: a named, tagged object in the scene holding a Transform
// (a RectTransform for UI objects) and components; activation sends Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> lt = new List<Component>();
        internal bool bActive = true, bLive, bKeepOnLoad, bDestroyQueued;
        internal JsonElement? aSource;   // prefab data this object was built from (root only)
        internal Transform aTransform;

        /// <summary>
        /// Any string is kept as a tag in this stub, and FindGameObjectWithTag gives null for a tag
        /// no object uses, while Unity throws for a tag that is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer;
        public Transform transform { get { return aTransform; } }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool bLiveNow, bool bRect = false)
        {
            this.name = name;
            aTransform = bRect ? new RectTransform() : new Transform();
            aTransform.aGameObject = this;
            lt.Add(aTransform);
            if (bLiveNow) Engine.Register(this);
        }

        public bool activeInHierarchy { get { return bLive && ActiveChain; } }
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = aTransform; t != null; t = t.parent) if (!t.aGameObject.bActive) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (bActive == value) return;
            bool bWas = activeInHierarchy;
            bActive = value;
            if (bWas != activeInHierarchy) Engine.ActiveChanged(this, !bWas);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(aTransform is RectTransform)) aTransform.ReplaceWith(new RectTransform());
                return aTransform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.aGameObject = this;
            lt.Add(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in lt) if (type.IsInstanceOfType(c) && !c.bDestroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in lt) if (c is T t && !c.bDestroyed) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }
        public Component GetComponentInChildren(Type type)
        {
            if (!ActiveChain) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform ch in aTransform.lt)
                if ((c = ch.aGameObject.GetComponentInChildren(type)) != null) return c;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.AllObjects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
