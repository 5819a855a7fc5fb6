/*
 * One grid cell for the pathfinder, holding its indices, its path costs and the parent link that
 * is used to rebuild a route.
 */
using UnityEngine;

public class NodeItem :iBinaryHeapData
{
    public int x;
    public int y;

    public int nGCost;//起始点到当前格子的距离
    public int nHCost;//当前格子到终点的距离
    public int AllCost => nGCost + nHCost;//两者相加得到距离评估值
    /// <summary>
    /// 是否是路障
    /// </summary>
    public bool bWall;
    public Vector2 vPos;
    public NodeItem parent;
    /// <summary>
    /// Exposes the F cost to the binary heap as its sort key.
    /// </summary>
    public float CompareValue => AllCost;

    public NodeItem(bool isWall,Vector3 pos,int x,int y)
    {
        bWall = isWall;
        vPos = pos;
        this.x = x;
        this.y = y;
    }

    public Vector2 GetPos()
    {
        // Returns the cell centre: indices (3, 4) give (3.5, 4.5).
        return new Vector2(x + 0.5f, y + 0.5f);
    }
}
