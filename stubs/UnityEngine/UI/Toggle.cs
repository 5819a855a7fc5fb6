// Stand-in for UnityEngine.UI's Toggle: an on/off control; changing isOn raises onValueChanged, and in a group
// turning one on turns the others off.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_bOn;
        private ToggleGroup m_aGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_aGroup; }
            set
            {
                if (m_aGroup != null) m_aGroup.UnregisterToggle(this);
                m_aGroup = value;
                if (m_aGroup == null) return;
                m_aGroup.RegisterToggle(this);
                if (m_bOn) m_aGroup.NotifyToggleOn(this);
            }
        }

        public bool isOn { get { return m_bOn; } set { Set(value); } }

        private void Set(bool value)
        {
            // the last toggle on in a group that may not be all off stays on
            if (!value && m_aGroup != null && !m_aGroup.allowSwitchOff && m_bOn && !m_aGroup.AnyOtherOn(this)) return;
            if (m_bOn == value) return;
            m_bOn = value;
            if (value && m_aGroup != null) m_aGroup.NotifyToggleOn(this);
            // values set while the object is being built (before Awake) raise nothing
            if (bAwoken) onValueChanged.Invoke(value);
        }

        private void OnDestroy() { if (m_aGroup != null) m_aGroup.UnregisterToggle(this); }
    }
}
