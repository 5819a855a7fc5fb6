// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: parts attached to a
// GameObject; MonoBehaviour messages are found by name (see Engine) and Invoke runs by name later.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject aGameObject;
        internal bool bAwoken, bStarted, bEnabledSent;

        /// <summary>
        /// This still returns the object after the component is destroyed, whereas Unity throws
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject { get { return aGameObject; } }
        public Transform transform { get { return aGameObject?.aTransform; } }
        public string tag { get { return aGameObject.tag; } }
        public override string name { get { return aGameObject.name; } set { aGameObject.name = value; } }
        public T GetComponent<T>() { return aGameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return aGameObject.GetComponentInChildren<T>(); }
        internal virtual bool IsEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        bool bEnabled = true;
        public bool enabled
        {
            get { return bEnabled; }
            set
            {
                if (bEnabled == value) return;
                bEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return bEnabled && aGameObject != null && aGameObject.activeInHierarchy; } }
        internal override bool IsEnabled { get { return bEnabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
    }
}
