// Stand-in for UnityEngine.UI's Text: a UI label.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_strText = "";

        public virtual string text { get { return m_strText; } set { m_strText = value ?? ""; } }
    }
}
