// Stand-in for UnityEngine.UI's Slider: a bar whose value is kept between 0 and 1.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        private float m_fValue;

        public float value { get { return m_fValue; } set { m_fValue = Mathf.Clamp01(value); } }
    }
}
