// Stand-in for UnityEngine's Rigidbody2D: marks an object as a body for contact reporting; no dynamics (objects move by their transform).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
    }
}
