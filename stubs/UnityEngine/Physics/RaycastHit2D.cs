// Stand-in for UnityEngine's RaycastHit2D: the result of Physics2D.Raycast; collider is null when nothing was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }
}
