// Stand-in for UnityEngine.UI's Graphic: base of the drawn UI elements, with a tint colour.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
}
