// Stand-in for UnityEngine's CircleCollider2D: a circle of 'radius' at the object's position, scaled by the object's scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        private Shape2D World()
        {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(transform.position, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }

        internal override Bounds2D GetBounds() => World().Bounds;
        internal override void AddShapes(List<Shape2D> lt, Bounds2D query) { lt.Add(World()); }
    }
}
