// Stand-in for UnityEngine.Tilemaps' Tilemap: tiles by cell; cell (x,y) covers world [x,x+1]x[y,y+1] offset by the object's position.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// Tiles are kept by cell in a dictionary, with a cached min/max cell range whose z stays 0.
    /// Adding a tile widens the range, and removing one only marks it dirty so that GetCellRange
    /// rescans every key on its next call. ClearAllTiles clears that mark, so the next SetTile
    /// starts the range afresh.
    /// </summary>
    public class Tilemap : Behaviour
    {
        private readonly Dictionary<Vector3Int, TileBase> m_mapTile = new Dictionary<Vector3Int, TileBase>();
        private Vector3Int m_vMin, m_vMax;
        private bool m_bRangeDirty;

        public void SetTile(Vector3Int pos, TileBase tile)
        {
            if (tile == null) { if (m_mapTile.Remove(pos)) m_bRangeDirty = true; return; }
            if (m_mapTile.Count == 0 && !m_bRangeDirty) { m_vMin = m_vMax = pos; }
            else if (!m_bRangeDirty)
            {
                m_vMin = new Vector3Int(System.Math.Min(m_vMin.x, pos.x), System.Math.Min(m_vMin.y, pos.y), 0);
                m_vMax = new Vector3Int(System.Math.Max(m_vMax.x, pos.x), System.Math.Max(m_vMax.y, pos.y), 0);
            }
            m_mapTile[pos] = tile;
        }

        public bool HasTile(Vector3Int pos) => m_mapTile.ContainsKey(pos);
        public void ClearAllTiles() { m_mapTile.Clear(); m_bRangeDirty = false; }

        // Smallest and largest occupied cell; false when empty.
        internal bool GetCellRange(out Vector3Int min, out Vector3Int max)
        {
            if (m_bRangeDirty)
            {
                m_bRangeDirty = false;
                bool bFirst = true;
                foreach (Vector3Int p in m_mapTile.Keys)
                {
                    if (bFirst) { m_vMin = m_vMax = p; bFirst = false; continue; }
                    m_vMin = new Vector3Int(System.Math.Min(m_vMin.x, p.x), System.Math.Min(m_vMin.y, p.y), 0);
                    m_vMax = new Vector3Int(System.Math.Max(m_vMax.x, p.x), System.Math.Max(m_vMax.y, p.y), 0);
                }
            }
            min = m_vMin;
            max = m_vMax;
            return m_mapTile.Count > 0;
        }
    }
}
