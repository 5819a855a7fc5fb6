// Stand-in for UnityEngine's TilemapCollider2D: every tile of the Tilemap on the same object is a unit box.
using System;
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which shapes tiles by their collider type and the grid's cell layout, every
    /// occupied cell becomes an axis-aligned unit box offset only by the object's position.
    /// AddShapes visits just the cells whose floored offset lies in the query box, so a query from
    /// x 2.3 to 4.1 at origin 0 checks columns 2 to 4.
    /// </summary>
    public class TilemapCollider2D : Collider2D
    {
        internal override bool IsTilemap => true;

        internal override Bounds2D GetBounds()
        {
            Tilemap map = GetComponent<Tilemap>();
            if (map == null || !map.GetCellRange(out Vector3Int mn, out Vector3Int mx)) return new Bounds2D(Vector2.one * float.MaxValue, Vector2.one * float.MinValue);
            Vector2 o = transform.position;
            return new Bounds2D(o + new Vector2(mn.x, mn.y), o + new Vector2(mx.x + 1, mx.y + 1));
        }

        internal override void AddShapes(List<Shape2D> lt, Bounds2D query)
        {
            Tilemap map = GetComponent<Tilemap>();
            if (map == null || !map.GetCellRange(out Vector3Int mn, out Vector3Int mx)) return;
            Vector2 o = transform.position;
            int x0 = Math.Max(mn.x, Clip(query.min.x - o.x)), x1 = Math.Min(mx.x, Clip(query.max.x - o.x));
            int y0 = Math.Max(mn.y, Clip(query.min.y - o.y)), y1 = Math.Min(mx.y, Clip(query.max.y - o.y));
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (map.HasTile(new Vector3Int(x, y, 0)))
                        lt.Add(Shape2D.Box(o + new Vector2(x + 0.5f, y + 0.5f), new Vector2(0.5f, 0.5f), Vector2.right, Vector2.up));
        }

        private static int Clip(float f) => (int)Math.Floor(Math.Clamp(f, -1e9f, 1e9f));
    }
}
