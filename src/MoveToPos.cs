/*
 * Walks the tree owner along a path from AStartFindPath to MoveToTargetPos. OnStart finds the path
 * once and takes its first node. OnUpdate keeps Running while nodes remain and succeeds when they
 * run out or, with bStopNearTarget, when aTarget is within fAttackDis. MoveVector is read for
 * facing and step size; this task only ever sets it to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class MoveToPos : BTActiveBase
{
    //是否靠近目标停下
    public bool bStopNearTarget;
    //靠近的距离
    public float fStopDis = 0.3f;
    public SharedControlBase aTarget;
    // 目标位置
    public SharedVector2 MoveToTargetPos;
    // 寻路目标位置
    private Vector2 vEndPos;
    // 上一次寻路结果
    private List<NodeItem> ltNode;

    #region 站立
    private bool bStand = true;
    // 站立时间
    private float fAllStandTime = 2f;
    #endregion
    private float fStandTime = 0f;
    private NodeItem m_aCurNode;

    public override void OnStart()
    {
        //寻路
        SeekPath();
    }

    // Update is called once per frame
    public override TaskStatus OnUpdate()
    {
        // Fails whenever the owner cannot move, leaving the remaining path intact.
        if (!MyBehaviorTree.m_OwnControl.bCanMove())
        {
            return TaskStatus.Failure;
        }

        if (null != m_aCurNode)
        {
            // 速度需要减速
            MyBehaviorTree.m_OwnControl.GetCurMoveSpeedByNode(m_aCurNode);
            MyBehaviorTree.m_OwnControl.aCharacterRenderer.SetDirection(MyBehaviorTree.m_OwnControl.MoveVector);
            // 当前节点战力距离 减去 每帧距离
            Vector2 vFrameMove = MyBehaviorTree.m_OwnControl.MoveVector * PublicConst.fDeltaTime;
            // 到达当前点
            float fDist = Vector2.Distance(MyBehaviorTree.m_OwnControl.GetPos(), m_aCurNode.vPos);
            // A node counts as reached within one frame's step or fStopDis. For example,
            // MoveVector length 4 with deltaTime 0.02 gives 0.08, so the 0.3 default decides.
            if (fDist <= vFrameMove.magnitude || fDist <= fStopDis)
            {
                // Clearing the node makes the next update take the following one.
                m_aCurNode = null;
            }

            if (bStopNearTarget && null != aTarget.Value)
            {
                fDist = Vector2.Distance(MyBehaviorTree.m_OwnControl.GetPos(), aTarget.Value.GetPos());
                // Stopping near the target uses the owner's fAttackDis, not fStopDis.
                if (fDist < MyBehaviorTree.m_OwnControl.fAttackDis)
                {
                    m_aCurNode = null;
                    MyBehaviorTree.m_OwnControl.MoveVector = Vector2.zero;
                    return TaskStatus.Success;
                }
            }
        }
        else
        {
            if (!this.GetNextNode())
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Running;
    }

    /// <summary>
    /// 寻路
    /// </summary>
    private void SeekPath()
    {
        NodeItem aEndNode = Singleton<AStartFindPath>.Instance.getItem(MoveToTargetPos.Value);
        NodeItem aStartNode = Singleton<AStartFindPath>.Instance.getItem(MyBehaviorTree.m_OwnControl.GetPos());
        // Centre of the end grid cell; getItem maps a world position to a grid node.
        vEndPos = new Vector2(aEndNode.x + 0.5f, aEndNode.y + 0.5f);
        // The owner's fPlayerR goes to FindingPath with the start and end nodes.
        ltNode = Singleton<AStartFindPath>.Instance.FindingPath(aStartNode, aEndNode, MyBehaviorTree.m_OwnControl.fPlayerR);
        this.GetNextNode();
    }

    /// <summary>
    /// 处理下一个目标接口
    /// </summary>
    private bool GetNextNode()
    {
        //寻路节点没有了 停止移动
        if (null != ltNode && ltNode.Count > 0)
        {
            m_aCurNode = ltNode[0];
            // Nodes are taken from the front, so ltNode holds only the unvisited rest.
            ltNode.RemoveAt(0);

            return true;
        }
        else
        {
            m_aCurNode = null;
            // An empty or missing path zeroes MoveVector so that the owner stops.
            MyBehaviorTree.m_OwnControl.MoveVector = Vector2.zero;
        }

        return false;
    }
}
