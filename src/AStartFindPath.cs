/*
 * Finds routes over a width-by-height grid of NodeItem cells that InitMapData supplies, so
 * InitMapData must run before any query. FindingPath first tests the straight line between the two
 * ends and runs a 4-direction A* search only when that line is blocked. During the search, cells
 * whose MapManager SDFStatic distance is below the radius fR are skipped. generatePath then walks
 * the parent links back from the goal, drops collinear waypoints and removes any waypoints that a
 * clear straight line can skip. Costs and parents are stored on the shared map cells, so each
 * search writes over the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStartFindPath : Singleton<AStartFindPath>
{
    private int[,] dir_4 = new int[,] { { 0, 1 }, { 0, -1 }, { -1, 0 }, { 1, 0 } };
    //格子地图
    private NodeItem[,] map;

    /// <summary>
    /// These defaults hold until InitMapData replaces them, and getItem and getNeibourhood bound
    /// their indices by these values rather than by the array.
    /// </summary>
    private int nWidth = 30;
    private int nHeight = 20;

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="_map"></param>
    public void InitMapData(int _nWidth, int _nHeight, NodeItem[,] _map)
    {
        nWidth = _nWidth;
        nHeight = _nHeight;
        map = _map;
    }

    /// <summary>
    /// 根据坐标获取节点
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public NodeItem getItem(Vector2 position)
    {
        // Positions are floored and then clamped, so out-of-range input snaps to the nearest edge
        // cell: (31.7, -2.3) on a 30 by 20 grid gives cell (29, 0).
        int x = Mathf.FloorToInt(position.x);
        int y = Mathf.FloorToInt(position.y);
        x = Mathf.Clamp(x, 0, nWidth - 1);
        y = Mathf.Clamp(y, 0, nHeight - 1);
        return map[x, y];
    }


    public List<NodeItem> FindingPath(Vector2 vStartPos, Vector2 vEndPos,float fR)
    {
        NodeItem startNode = getItem(vStartPos);
        NodeItem endNode = getItem(vEndPos);

        return FindingPath(startNode, endNode, fR);
        
    }

    /// <summary>  
    /// A星寻路主体方法  
    /// </summary>  
    /// <param name="startpoint">寻路起点</param >  
    /// <param name="endpoint">寻路终点</param>  
    /// <returns></returns>  
    public List<NodeItem> FindingPath(NodeItem startNode, NodeItem endNode,float fR)
    {
        // IsLineByNode returns true when the line is blocked, so a clear line returns just the
        // goal and skips both the search and the wall check.
        if (!IsLineByNode(startNode, endNode, fR))
        {
            List<NodeItem> aList = new List<NodeItem>();
            aList.Add(endNode);
            return aList;
        }

        // A wall goal yields null, whereas a failed search yields an empty list.
        if (endNode.bWall)
        {
            return null;
        }
        BinaryHeap<NodeItem> openLists = new BinaryHeap<NodeItem>();//开启列表  
        List<NodeItem> closeLists = new List<NodeItem>();//关闭列表

        openLists.Push(startNode);//将起点节点加到开启列表  
        startNode.nGCost = 0;//计算起点FGH的值  
        startNode.nHCost = getDistanceNodes(startNode, endNode);

        while (openLists.Count > 0)//当开启列表有值的时候执行寻路  
        {
            NodeItem curNode = openLists.Pop();
            closeLists.Add(curNode);

            if (curNode == endNode)//如果当前点是目标点那么就返回生成的路径  
            {
                // The goal's parent chain leads back to the start, and generatePath relies on that
                // chain to end its walk.
                return generatePath(startNode, endNode,fR);
            }
            //遍历当前节点领域内的节点  
            List<NodeItem> neighbourhoodNodes = getNeibourhood(curNode);//得到当前节点领域内所有格点  
            for (int i = 0; i < neighbourhoodNodes.Count; i++)
            {
                NodeItem neihbourhoodNode = neighbourhoodNodes[i];

                //如果当前遍历到的领域点在关闭列表里  
                if (closeLists.Contains(neihbourhoodNode))
                {
                    continue;
                }
                else
                {
                    NodeItem tNode = null;
                    // A neighbour whose SDFStatic distance is under fR is treated as blocked for a
                    // body of that radius and never enters the open list.
                    if (Singleton<MapManager>.Instance.SDFStatic(neihbourhoodNode.vPos, out tNode) < fR)
                    {
                        continue;
                    }
                    else
                    {
                        //求出从当前点移动到领域节点的估价函数F=G+H  
                        int newG = curNode.nGCost + getDistanceNodes(curNode, neihbourhoodNode);
                        // A cell is scored when it is first reached, or again when this route is
                        // cheaper. Each step adds 1 because neighbours are only orthogonal.
                        if (newG < neihbourhoodNode.nGCost || !openLists.Contains(neihbourhoodNode))
                        {
                            //对领域里的点进行FGH赋值  
                            neihbourhoodNode.nGCost = newG;
                            neihbourhoodNode.nHCost = getDistanceNodes(neihbourhoodNode, endNode);
                            //更新其父节点  
                            neihbourhoodNode.parent = curNode;
                            if (!openLists.Contains(neihbourhoodNode))
                            {
                                openLists.Push(neihbourhoodNode);
                            }
                            else
                            {
                                // The cell is already queued, so its heap position is refreshed to
                                // match the lowered cost instead of pushing a duplicate.
                                openLists.UpdateValue(neihbourhoodNode);
                            }
                        }
                    }
                }
            }
        }
        // The open list ran out without reaching the goal, and passing a null end makes
        // generatePath return an empty list.
        return generatePath(startNode, null,fR);

    }




    /// <summary>
    /// 计算两点间的距离
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int getDistanceNodes(NodeItem a, NodeItem b)
    {
        // Manhattan distance matches the 4-way moves: (1, 2) to (4, 0) gives 3 + 2 = 5.
        int x = Mathf.Abs(a.x - b.x);
        int y = Mathf.Abs(a.y - b.y);
        return x + y;
    }

    /// <summary>
    /// 计算节点领域内的格子  
    /// </summary>
    /// <param name="node">节点</param>
    /// <returns></returns>
    public List<NodeItem> getNeibourhood(NodeItem node)
    {
        List<NodeItem> temp = new List<NodeItem>();
        int x, y;
        for (int i = 0; i < 4; i++)//将领域内的点加到返回列表里
        {
            x = node.x + dir_4[i, 0];
            y = node.y + dir_4[i, 1];
            // Off-grid neighbours are dropped, so a corner cell returns only two entries.
            if (x < nWidth && x >= 0 && y < nHeight && y >= 0)
            {
                temp.Add(map[x, y]);
            }
        }
        return temp;
    }



    /// <summary>  
    /// 生成路径  
    /// </summary>  
    /// <param name="startNode">路径起点</param>  
    /// <param name="endNode">路径目标点</param>  
    /// <returns></returns>  
    private List<NodeItem> generatePath(NodeItem startNode, NodeItem endNode,float fR)
    {
        List<NodeItem> path = new List<NodeItem>();
        if(endNode!=null)
        {
            NodeItem tempNode = endNode;
            // This collects the cells from the goal back to the start, leaving out the start.
            // After Reverse, the list runs from the first step to the goal.
            while (tempNode != startNode)
            {
                path.Add(tempNode);
                tempNode = tempNode.parent;
            }
            path.Reverse();
        }
        
        int nPathCount = path.Count;
        if (nPathCount <= 2)
        {
            return path;
        }
        // The start is put in front so the smoothing can test lines from it, and it is removed
        // again before returning.
        path.Insert(0, startNode);
        Vector2 vecForwad = FloydVector(path[nPathCount].vPos, path[nPathCount - 1].vPos);
        // Walking backwards, a middle point is removed when its incoming direction equals the
        // direction of the next segment. For (0,0), (1,0), (2,0) both steps are (1,0), so (1,0) is
        // removed.
        for (int i = path.Count - 3; i >= 0; --i)
        {
            Vector2 vec = FloydVector(path[i + 1].vPos, path[i].vPos);
            if (vecForwad == vec)
            {
                path.RemoveAt(i + 1);
            }
            else
            {
                vecForwad = vec;
            }
        }
        nPathCount = path.Count;
        // For each point from the end, the earliest earlier point that has a clear straight line
        // to it causes every point in between to be removed. The outer scan then resumes just
        // before that earlier point. With A, B, C, D and a clear line from D to A, only A and D
        // remain.
        for (int i = nPathCount - 1; i >= 0; i--)
        {
            for (int j = 0; j <= i - 2; ++j)
            {
                // fR is passed through, so a shortcut has to clear the same radius that the search
                // used.
                if (!IsLineByNode(path[i], path[j],fR))
                {
                    for (int k = i - 1; k > j; k--)
                    {
                        path.RemoveAt(k);
                    }
                    i = j;
                    nPathCount = path.Count;
                }
            }
        }
        //删除第一个顶点
        path.RemoveAt(0);
        return path;

    }
    private Vector2 FloydVector(Vector2 v1, Vector2 v2)
    {
        return v1 - v2;
    }

    /// <summary>  
    /// 传入两个节点坐标计算这两点之间是否有障碍阻挡，是，返回true  
    /// </summary>   
    private bool IsLineByNode(NodeItem vStart, NodeItem vEnd,float fR)
    {
        // Samples the segment once per unit along whichever axis spans more cells. It returns true
        // at the first sample whose SDFStatic distance is under fR.
        Vector2 vStartPos = vStart.vPos;
        Vector2 vEndPos = vEnd.vPos;
        float fWidth = Mathf.Abs(vEnd.x - vStart.x);
        float fHigh = Mathf.Abs(vEnd.y - vStart.y);
        NodeItem tNode = null;
        System.Func<float, float> GetLineF = null;
        // Stepping along the longer axis keeps samples at most one unit apart on that axis, and
        // the line function solves for the other coordinate.
        if (fWidth > fHigh)
        {
            //以X为主X做判断
            GetLineF = GetLineFunc(vStartPos, vEndPos, 0);
            float fStartX = Mathf.Min(vStartPos.x, vEndPos.x);
            float fEndX = Mathf.Max(vStartPos.x, vEndPos.x);

            // Samples fall at fStartX + 0.5 and then at each whole step after it: going from x = 2
            // to x = 5 samples 2.5, 3, 4 and 5.
            for (float fx = fStartX; fx <= fEndX; fx++)
            {
                if (fx == fStartX)
                {
                    //保证不偏移一个方块取格子Y的正确性
                    fx += 0.5f;
                }
                float fy = GetLineF(fx);
                if (Singleton<MapManager>.Instance.SDFStatic(new Vector2(fx,fy), out tNode) < fR)
                {
                    return true;
                }
                else
                {
                    // Undoing the half step lets fx++ land on whole numbers again.
                    if (fx == fStartX + 0.5f)
                    {
                        //保证不偏移一个方块取格子Y的正确性
                        fx -= 0.5f;
                    }
                }
            }
        }
        else
        {
            //以Y为主Y做判断
            GetLineF = GetLineFunc(vStartPos, vEndPos, 1);
            float fStartY = Mathf.Min(vStartPos.y, vEndPos.y);
            float fEndY = Mathf.Max(vStartPos.y, vEndPos.y);

            for (float fy = fStartY; fy <= fEndY; fy++)
            {
                if (fy == fStartY)
                {
                    //保证不偏移一个方块取格子X的正确性
                    fy += 0.5f;
                }
                float fx = GetLineF(fy);
                if (Singleton<MapManager>.Instance.SDFStatic(new Vector2(fx, fy), out tNode) < fR)
                {
                    return true;
                }
                else
                {
                    if (fy == fStartY + 0.5f)
                    {
                        //保证不偏移一个方块取格子X的正确性
                        fy -= 0.5f;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 传默认取X
    /// </summary>
    /// <param name="vStart"></param>
    /// <param name="vEnd"></param>
    /// <param name="nType">0值，1Y</param>
    /// <returns></returns>
    private System.Func<float, float> GetLineFunc(Vector2 vStart, Vector2 vEnd, int nType)
    {
        System.Func<float, float> aFunc = null;
        // A vertical line has no slope, so only the X-from-Y function is built, and a Y-from-X
        // request gets null.
        if (vStart.x == vEnd.x)
        {
            if (nType != 0)
            {
                //返回X函数
                aFunc = (float y) => { return vStart.x; };
            }
            return aFunc;
        }

        // A horizontal line likewise gives only the constant-Y function, and an X request gets
        // null.
        if (vStart.y == vEnd.y)
        {
            if (nType == 0)
            {
                //返回Y函数
                aFunc = (float x) => { return vStart.y; };
            }
            return aFunc;
        }

        //建立直线方程的公共参数k和b
        float fa = (vEnd.y - vStart.y) / (vEnd.x - vStart.x);
        float fb = vStart.y - fa * vStart.x;

        // nType 0 gives y for a given x. Otherwise x = (y − fb) / fa.
        if (nType == 0)
        {
            //返回Y函数
            aFunc = (float x) => { return (x * fa + fb); };
        }
        else
        {
            //返回X函数
            aFunc = (float y) => { return (y - fb) / fa; };
        }
        return aFunc;
    }
}
