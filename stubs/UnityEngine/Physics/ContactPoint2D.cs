// Stand-in for UnityEngine's ContactPoint2D: a contact's point and the normal pointing from the other collider to this one.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }
}
