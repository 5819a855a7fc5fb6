// Stand-in for UnityEngine.UI's Text: a UI label with a tint colour.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string m_strText = "";

        public Color color { get; set; } = Color.white;
        public virtual string text { get { return m_strText; } set { m_strText = value ?? ""; } }
    }
}
