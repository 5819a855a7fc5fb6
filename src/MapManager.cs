/*
 * Builds a grid of NodeItem cells from level tiles and passes it to AStartFindPath for
 * pathfinding. Answers bounds-checked wall and floor queries and picks random floor cells.
 * SDFStatic gives the distance from a point to the nearest wall among the eight cells around it,
 * and GetBoxGradient gives the outward direction from that wall, so movement code can push away.
 * Cell (i, j) is centred at (i+0.5, j+0.5) with half-size vSize of 0.5.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;

public class MapManager : Singleton<MapManager>
{
    public int m_nW = 27;

    public int m_nH = 15;

    private Vector2 vSize = new Vector2(0.5f, 0.5f);

    public Grid m_aGrid;

    public Tilemap m_aBG;
    public Tilemap m_aCo;

    public NodeItem[,] map;


    public Tilemap m_aEmept;
    public TileBase emptyTileBase;

    public void CreateMap(int nW, int nH, LevelTile[,] grid)
    {

        m_nW = nW;
        m_nH = nH;
        // 实例化地图
        map = new NodeItem[nW, nH];

        // 添加导航点
        for (int i = 0; i < nW; i++)
        {
            for (int j = 0; j < nH; j++)
            {
                // Any tile other than floor becomes a wall.
                bool bWall = true;
                Vector2 vPos = new Vector2(i + 0.5f, j + 0.5f);
                // 判断是否为可行走区域
                if (grid[i, j] == LevelTile.floor)
                {
                    // 是
                    //创建导航点
                    bWall = false;
                }

                map[i, j] = new NodeItem(bWall, vPos, i, j);
            }
        }

        //猪用这个去A*寻路，其他地方的不管
        Singleton<AStartFindPath>.Instance.InitMapData(nW, nH, map);
    }

    /// <summary>
    /// Random.Range excludes the upper bound, so only inner cells 1..W-2 and 1..H-2 are sampled; at
    /// least one inner floor cell must exist or the loop never ends.
    /// </summary>
    public NodeItem GetRandomNode()
    {
        int x = 0;
        int y = 0;
        do
        {
            x = Random.Range(1, m_nW - 1);
            y = Random.Range(1, m_nH - 1);
        } while (map[x, y].bWall);
        return map[x, y];
    }
    public bool IsWall(int x, int y)
    {
        // Out-of-range coordinates are neither wall nor floor, because IsWall and IsFloot both
        // return false for them.
        if (x < 0 || x >= m_nW || y < 0 || y >= m_nH)
            return false;
        return map[x, y].bWall;
    }
    public bool IsFloot(int x, int y)
    {
        if (x < 0 || x >= m_nW || y < 0 || y >= m_nH)
            return false;
        return !map[x, y].bWall;
    }
    /// <summary>
    /// No bounds check here, so out-of-range coordinates throw.
    /// </summary>
    public NodeItem GetNode(int x, int y)
    {
        return  map[x, y];
    }

    public override void Release()
    {
        map = null;
    }

    //2D静态SDF
    public float SDFStatic(Vector2 p, out NodeItem SDFItem)
    {
        // If no wall lies within distance 1, the result is 1 and SDFItem stays the current cell; a
        // point inside a wall returns 0.
        NodeItem aCurItem = Singleton<AStartFindPath>.Instance.getItem(p);
        float fDist = 1;
        SDFItem = aCurItem;

        int nCurX = aCurItem.x;
        int nCurY = aCurItem.y;

        if (aCurItem.bWall)
        {//判断自己是不是处于一个障碍中
            return 0;
        }

        NodeItem aTestItem = null;
        //---------- 周围的8个Item
        // 左上
        aTestItem = map[nCurX - 1, nCurY + 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        // 上
        aTestItem = map[nCurX, nCurY + 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        // 右上
        aTestItem = map[nCurX + 1, nCurY + 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        //左
        aTestItem = map[nCurX - 1, nCurY];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        //右
        aTestItem = map[nCurX + 1, nCurY];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        //左下
        aTestItem = map[nCurX - 1, nCurY - 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        //下
        aTestItem = map[nCurX, nCurY - 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);
        //右下
        aTestItem = map[nCurX + 1, nCurY - 1];
        fDist = GetItemSDF(p, aTestItem, fDist, vSize, ref SDFItem);

        return fDist;
    }
    //计算Item的SDF
    private float GetItemSDF(Vector2 p, NodeItem aCurItem, float fDist, Vector2 _vSize, ref NodeItem SDFItem)
    {
        Vector2 vCenterPos = aCurItem.vPos;
        if (aCurItem.bWall)
        {// 是障碍
            float fTempDist = Mathf.Min(fDist, sdBox(p, vCenterPos, _vSize));
            if (fTempDist < fDist)
            {
                SDFItem = aCurItem;
            }

            fDist = fTempDist;
        }
        return fDist;
    }
    //正盒子SDF
    private float sdBox(Vector2 vP, Vector2 vC, Vector2 _vSize)
    {
        // Exact distance to an axis-aligned box: negative inside it, and outside it the Euclidean
        // distance to the nearest edge or corner.
        Vector2 v = vP - vC;
        Vector2 vBoxSize = new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y)) - _vSize;
        return Mathf.Min(Mathf.Max(vBoxSize.x, vBoxSize.y), 0.0f) + Vector2.Max(vBoxSize, Vector2.zero).magnitude;
    }
    //倾斜盒子SDF
    private float sdInclineBox(Vector2 vP, Vector2 vC, float fAngleZ, Vector2 _vSize)
    {
        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, fAngleZ));
        //构造局部变换矩阵
        Matrix4x4 localTransform = Matrix4x4.TRS(vC, rotation, Vector3.one);
        //计算逆变换
        Matrix4x4 inverseTransform = localTransform.inverse;
        //转换到局部空间
        Vector3 vLocalPoint = inverseTransform.MultiplyPoint(vP);
        vP = new Vector2(vLocalPoint.x, vLocalPoint.y);

        Vector2 v = vP - vC;
        Vector2 vBoxSize = new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y)) - _vSize;
        return Mathf.Min(Mathf.Max(vBoxSize.x, vBoxSize.y), 0.0f) + Vector2.Max(vBoxSize, Vector2.zero).magnitude;
    }
    //圆形SDF
    private float sdCircle(Vector2 vPos, Vector2 vC, float r)
    {
        // Negative inside the circle, zero on its edge.
        return (vPos - vC).magnitude - r;
    }

    //获取盒子的梯度
    public Vector2 GetBoxGradient(Vector2 vNewP, NodeItem WallItem)
    {
        // 计算相对位置
        Vector2 relPos = vNewP - WallItem.vPos;

        // 计算超出盒子的深度
        Vector2 halfSize = vSize;
        // d is how far the point lies past each half-extent; positive in both components means it
        // is in a corner region.
        Vector2 d = new Vector2(
            Mathf.Abs(relPos.x) - halfSize.x,
            Mathf.Abs(relPos.y) - halfSize.y
        );

        // 确定符号
        Vector2 sign = new Vector2(
            Mathf.Sign(relPos.x),
            Mathf.Sign(relPos.y)
        );

        // In a corner region the result points diagonally away from the corner; with relPos (0.8,
        // 0.7), d is (0.3, 0.2), giving about (0.83, 0.55).
        if (d.x > 0 && d.y > 0)
        {
            // 顶点情况
            return (d * sign).normalized;
        }
        else
        {
            // 边情况
            Vector2 absPos = new Vector2(
                Mathf.Abs(relPos.x),
                Mathf.Abs(relPos.y)
            );

            // Uses the axis with the larger offset: relPos (0.8, 0.2) gives (1, 0). Equal offsets
            // set both components and give a diagonal; Mathf.Sign treats 0 as positive.
            float maxComponent = Mathf.Max(absPos.x, absPos.y);
            return (new Vector2(
                (maxComponent == absPos.x) ? 1 : 0,
                (maxComponent == absPos.y) ? 1 : 0
            ) * sign).normalized;
        }
    }
}
