// Stand-in for UnityEngine's BoxCollider2D: a box of 'size' at the object's position, turned and scaled with the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        private Shape2D World()
        {
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) * 0.5f;
            Quaternion q = transform.rotation;
            Vector2 ax = ((Vector2)(q * Vector3.right)).normalized, ay = ((Vector2)(q * Vector3.up)).normalized;
            return Shape2D.Box(transform.position, half, ax, ay);
        }

        internal override Bounds2D GetBounds() => World().Bounds;
        internal override void AddShapes(List<Shape2D> lt, Bounds2D query) { lt.Add(World()); }
    }
}
