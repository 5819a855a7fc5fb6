// Stand-in for UnityEngine's Collider2D: base of the 2D colliders; enabled colliders on active objects take part in Physics2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private static int s_nSeq;
        internal readonly int nSeq = ++s_nSeq;

        // The body on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual bool IsTilemap => false;
        internal abstract Bounds2D GetBounds();
        // World-space shapes; a compound collider only adds those touching the query box.
        internal abstract void AddShapes(List<Shape2D> lt, Bounds2D query);

        private void OnEnable() { Physics2D.Register(this); }
        private void OnDisable() { Physics2D.Unregister(this); }
    }

    // Axis-aligned box in world space.
    internal struct Bounds2D
    {
        public Vector2 min;
        public Vector2 max;
        public Bounds2D(Vector2 min, Vector2 max) { this.min = min; this.max = max; }
        public bool Intersects(Bounds2D o) => min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y;
    }

    // A circle (bCircle) or a convex polygon with corners counterclockwise.
    internal struct Shape2D
    {
        public bool bCircle;
        public Vector2 c;
        public float r;
        public Vector2[] p;

        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { bCircle = true, c = c, r = r };

        public static Shape2D Box(Vector2 c, Vector2 half, Vector2 ax, Vector2 ay)
        {
            Vector2 ex = ax * half.x, ey = ay * half.y;
            return new Shape2D { c = c, p = new[] { c - ex - ey, c + ex - ey, c + ex + ey, c - ex + ey } };
        }

        public Bounds2D Bounds
        {
            get
            {
                if (bCircle) return new Bounds2D(c - new Vector2(r, r), c + new Vector2(r, r));
                Vector2 mn = p[0], mx = p[0];
                foreach (Vector2 v in p) { mn = Vector2.Min(mn, v); mx = Vector2.Max(mx, v); }
                return new Bounds2D(mn, mx);
            }
        }
    }
}
