// Stand-in for UnityEngine.UI's Image: a UI picture with a sprite and a fill amount (0..1).
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        private float m_fFill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fFill; } set { m_fFill = Mathf.Clamp01(value); } }
    }
}
