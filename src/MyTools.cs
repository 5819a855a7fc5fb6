/*
 * General helpers: unique ids, millisecond timing, angle conversion and random points on the map.
 */
using System.Diagnostics;
using UnityEngine;

public static class MyTools
{
    private static int nGeneralID;
    private static Stopwatch m_aStopwatch = Stopwatch.StartNew();

    // 从1开始，0表示没有
    public static int GetGeneralID()
    {
        // The first call returns 1.
        return ++nGeneralID;
    }

    // 程序启动以来的毫秒数
    public static int TickCount()
    {
        return (int)m_aStopwatch.ElapsedMilliseconds;
    }

    // 方向相对 PublicConst.Right 的角度，逆时针为正（-180~180）
    public static float GetAngleByDir(Vector2 vDir)
    {
        return Vector2.SignedAngle(PublicConst.Right, vDir);
    }

    // from 指向 to 的方向
    public static Vector2 GetAngleByTwoPos(Vector2 vFrom, Vector2 vTo)
    {
        // Equal positions give the zero vector, since Unity's normalized returns zero for a
        // near-zero vector.
        return (vTo - vFrom).normalized;
    }

    public static float Lerp(float fA, float fB, float fT)
    {
        return fA + (fB - fA) * Mathf.Clamp01(fT);
    }

    // 半径 fR 以内的随机地板格中心；fR<=0 时取整张地图的随机地板格
    public static Vector3 GetRandomPos(Vector3 vCenter, float fR)
    {
        // An fR of 0 or less becomes an unbounded ring starting at 0, which admits every floor
        // cell.
        return GetRandomFloor(vCenter, 0, fR > 0 ? fR : float.MaxValue);
    }

    // 距离在 fMinR~fMaxR 之间的随机地板格中心
    public static Vector3 GetRandomPosExcept(Vector3 vCenter, float fMinR, float fMaxR = float.MaxValue)
    {
        return GetRandomFloor(vCenter, fMinR, fMaxR);
    }

    // 一次遍历等概率选出符合条件的地板格；没有时取最接近条件的地板格，没有地图时返回中心
    private static Vector3 GetRandomFloor(Vector3 vCenter, float fMinR, float fMaxR)
    {
        NodeItem[,] map = Singleton<MapManager>.Instance.map;
        if (null == map)
        {
            return vCenter;
        }
        NodeItem aPick = null;
        NodeItem aNear = null;
        int nCount = 0;
        float fNearOut = float.MaxValue;
        foreach (NodeItem a in map)
        {
            if (a.bWall)
            {
                continue;
            }
            float fDis = Vector2.Distance(a.vPos, vCenter);
            // fOut is how far the cell lies outside the ring, and is zero or less inside it. With
            // fMinR 2 and fMaxR 5, a cell at distance 6 gives max(-4, 1) = 1, and one at 3 gives
            // max(-1, -2) = -1.
            float fOut = Mathf.Max(fMinR - fDis, fDis - fMaxR);
            if (fOut <= 0)
            {
                nCount++;
                // The k-th matching cell replaces the pick with chance 1/k. With three matches,
                // the first survives with 1 × 1/2 × 2/3 = 1/3, and each cell ends at 1/3. The
                // nearest outside cell is used only when nothing matched.
                if (Random.Range(0, nCount) == 0)
                {
                    aPick = a;
                }
            }
            else if (fOut < fNearOut)
            {
                fNearOut = fOut;
                aNear = a;
            }
        }
        NodeItem aRes = aPick ?? aNear;
        return null == aRes ? vCenter : new Vector3(aRes.vPos.x, aRes.vPos.y, vCenter.z);
    }
}
