// Stand-in for UnityEngine.UI's ToggleGroup: at most one of its toggles is on (none only if allowSwitchOff).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        private readonly List<Toggle> m_lt = new List<Toggle>();

        public bool allowSwitchOff;

        internal void RegisterToggle(Toggle t) { if (!m_lt.Contains(t)) m_lt.Add(t); }
        internal void UnregisterToggle(Toggle t) { m_lt.Remove(t); }

        public void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_lt.ToArray()) if (t != on) t.isOn = false;
        }

        internal bool AnyOtherOn(Toggle except)
        {
            foreach (Toggle t in m_lt) if (t != except && t.isOn) return true;
            return false;
        }
    }
}
