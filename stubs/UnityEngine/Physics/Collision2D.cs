// Stand-in for UnityEngine's Collision2D: what an OnCollisionEnter2D/Exit2D receiver learns about the other collider.
namespace UnityEngine
{
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Transform transform => collider.transform;
    }
}
