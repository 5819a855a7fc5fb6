/*
 * Random map. A random walk from the centre cell carves out connected floor with a 2x2 brush that
 * stays off the border. The ring around the floor becomes wall (bottomWall where the cell below is
 * floor) and the rest stays empty. The result is drawn onto three tilemaps.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class LevelGenerator : MonoBehaviour
{
    public int levelWidth = 24;
    public int levelHeight = 14;
    /// <summary>
    /// Null until Init runs. Indexed [x, y] with the same cell coordinates Paint uses on the
    /// tilemaps.
    /// </summary>
    public LevelTile[,] grid;

    public Grid m_aGrid;
    public Tilemap m_aBG;
    public Tilemap m_aCo;
    public Tilemap m_aEmpty;

    public TileBase floorTile;
    public TileBase wallTile;
    public TileBase bottomWallTile;
    public TileBase emptyTileBase;

    // 地板占内部格子的比例
    private const float fFloorPercent = 0.5f;
    private static readonly int[,] arrDir = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };

    /// <summary>
    /// The order is required: walls are placed around floor that already exists, and Paint reads
    /// the finished grid.
    /// </summary>
    public void Init()
    {
        grid = new LevelTile[levelWidth, levelHeight];
        CreateFloor();
        CreateWall();
        Paint();
    }

    private void CreateFloor()
    {
        // 笔刷左下角的范围，保证地板在 1..W-2 之内
        int nX = Mathf.Clamp(Mathf.RoundToInt(levelWidth / 2f), 1, levelWidth - 3);
        int nY = Mathf.Clamp(Mathf.RoundToInt(levelHeight / 2f), 1, levelHeight - 3);
        // For the default 24 by 14, the walk starts at (12, 7) and aims for 22 × 12 × 0.5 = 132
        // floor cells. The minimum of 4 is one brush.
        int nTarget = Mathf.Max(4, (int)((levelWidth - 2) * (levelHeight - 2) * fFloorPercent));
        int nCount = 0;
        // 中心格一定是地板
        nCount += Dig(nX, nY);
        // The step cap, 24 × 14 × 20 = 6720 by default, ends the walk if the target is never
        // reached. The count can overshoot the target by up to 3, since the last dig may add 4.
        for (int nStep = 0; nCount < nTarget && nStep < levelWidth * levelHeight * 20; nStep++)
        {
            int nDir = Random.Range(0, 4);
            // A step into the edge is clamped back, so the brush stays where it was and that dig
            // adds nothing.
            nX = Mathf.Clamp(nX + arrDir[nDir, 0], 1, levelWidth - 3);
            nY = Mathf.Clamp(nY + arrDir[nDir, 1], 1, levelHeight - 3);
            nCount += Dig(nX, nY);
        }
    }

    // 挖开以(x,y)为左下角的2x2，返回新增的地板数
    private int Dig(int x, int y)
    {
        int nNew = 0;
        for (int i = x; i <= x + 1; i++)
        {
            for (int j = y; j <= y + 1; j++)
            {
                if (grid[i, j] != LevelTile.floor)
                {
                    grid[i, j] = LevelTile.floor;
                    nNew++;
                }
            }
        }
        return nNew;
    }

    private void CreateWall()
    {
        for (int x = 0; x < levelWidth; x++)
        {
            for (int y = 0; y < levelHeight; y++)
            {
                // Walls never replace floor, so cells written during this scan do not change what
                // NearFloor and IsFloor see for later cells, and the scan order does not matter.
                if (grid[x, y] == LevelTile.floor || !NearFloor(x, y))
                {
                    continue;
                }
                grid[x, y] = IsFloor(x, y - 1) ? LevelTile.bottomWall : LevelTile.wall;
            }
        }
    }

    private bool NearFloor(int x, int y)
    {
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (IsFloor(x + i, y + j))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool IsFloor(int x, int y)
    {
        // Cells outside the grid count as not floor, so border cells are checked without range
        // errors.
        return x >= 0 && y >= 0 && x < levelWidth && y < levelHeight && grid[x, y] == LevelTile.floor;
    }

    // 先清空再画：地板画在BG，墙画在Co（有碰撞），空格子画在Empty
    private void Paint()
    {
        // Clearing first removes tiles from an earlier Init that the new map would not overwrite.
        m_aBG.ClearAllTiles();
        m_aCo.ClearAllTiles();
        m_aEmpty.ClearAllTiles();
        for (int x = 0; x < levelWidth; x++)
        {
            for (int y = 0; y < levelHeight; y++)
            {
                Vector3Int vPos = new Vector3Int(x, y, 0);
                switch (grid[x, y])
                {
                    case LevelTile.floor:
                        m_aBG.SetTile(vPos, floorTile);
                        break;
                    case LevelTile.wall:
                        m_aCo.SetTile(vPos, wallTile);
                        break;
                    case LevelTile.bottomWall:
                        m_aCo.SetTile(vPos, bottomWallTile);
                        break;
                    default:
                        m_aEmpty.SetTile(vPos, emptyTileBase);
                        break;
                }
            }
        }
    }
}
