/*
 * Monster wandering. It picks a random nearby floor point and walks there along an A* path. On
 * arrival it stands for a while, then picks the next point.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCMoveState
{
    // 随机目标点的半径
    private const float fWanderR = 5f;
    // 一段路走太久（被挡住）就放弃
    private const float fMaxMoveTime = 10f;

    private AIControl m_aOwn;
    private List<NodeItem> ltNode;
    private NodeItem m_aCurNode;
    private float fStandTime;
    private float fMoveTime;

    public NPCMoveState(AIControl aOwn)
    {
        m_aOwn = aOwn;
    }

    public void Tick(float fTime)
    {
        // While standing, the whole tick goes to the countdown and the unit does not move.
        if (fStandTime > 0)
        {
            fStandTime -= fTime;
            return;
        }
        // Takes the next node of the current path, and seeks a new path only when that one is used
        // up. A failed search parks the unit for 0.5 s before the next try.
        if (null == m_aCurNode && !GetNextNode())
        {
            SeekPath();
            if (!GetNextNode())
            {
                // 没有路可走，过一会儿再试
                Stand(0.5f);
                return;
            }
        }
        // fMoveTime adds up over a whole path and is reset only by SeekPath, so the 10 s limit
        // applies to the path, not to one node.
        fMoveTime += fTime;
        m_aOwn.GetCurMoveSpeedByNode(m_aCurNode);
        SetDirection();
        // Reaching a node clears m_aCurNode so the next tick takes the following one. At the end
        // of the path, or past the time limit, the path is dropped and the unit stands 0.5 to 1.5
        // s, after which a new path is sought.
        if (m_aOwn.IsMovetoTargetPos(m_aCurNode.vPos) || fMoveTime > fMaxMoveTime)
        {
            m_aCurNode = null;
            if (null == ltNode || ltNode.Count == 0 || fMoveTime > fMaxMoveTime)
            {
                ltNode = null;
                Stand(Random.Range(0.5f, 1.5f));
            }
        }
    }

    // 原地站立 fTime 秒
    public void Stand(float fTime)
    {
        fStandTime = fTime;
        m_aOwn.MoveVector = Vector2.zero;
        SetDirection();
    }

    private void SeekPath()
    {
        Vector2 vTarget = MyTools.GetRandomPos(m_aOwn.GetPos(), fWanderR);
        ltNode = Singleton<AStartFindPath>.Instance.FindingPath(m_aOwn.GetPos(), vTarget, m_aOwn.fPlayerR);
        fMoveTime = 0;
    }

    private bool GetNextNode()
    {
        if (null != ltNode && ltNode.Count > 0)
        {
            m_aCurNode = ltNode[0];
            ltNode.RemoveAt(0);
            return true;
        }
        m_aCurNode = null;
        return false;
    }

    private void SetDirection()
    {
        if (null != m_aOwn.aCharacterRenderer)
        {
            m_aOwn.aCharacterRenderer.SetDirection(m_aOwn.MoveVector);
        }
    }
}
