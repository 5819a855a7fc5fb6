// Stand-in for UnityEngine.UI's Slider: a bar whose value is kept between minValue and maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_fValue;
        private float m_fMin;
        private float m_fMax = 1f;

        public float minValue { get { return m_fMin; } set { m_fMin = value; this.value = m_fValue; } }
        public float maxValue { get { return m_fMax; } set { m_fMax = value; this.value = m_fValue; } }
        public float value { get { return m_fValue; } set { m_fValue = Mathf.Clamp(value, m_fMin, m_fMax); } }
    }
}
