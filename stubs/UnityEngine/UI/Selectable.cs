// Stand-in for UnityEngine.UI's Selectable: base of the interactive UI controls.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
    }
}
