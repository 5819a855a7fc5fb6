// Stand-in for UnityEngine's ContactPoint2D: a contact's normal, pointing from the other collider to this one.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }
}
