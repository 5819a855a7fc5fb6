/*
 * Action that writes a move destination into MoveToTargetPos and always succeeds. The destination
 * is a point near the target, a point around the owner, or a random map node when there is no
 * target.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class GetPosToTarget : BTActiveBase
{
    public SharedVector2 MoveToTargetPos;
    public SharedControlBase aTarget;
    public float fViewDis = 4;
    public int nRandomSR = 5;
    public int nRandomER = 8;
    public override TaskStatus OnUpdate()
    {
        if (null != aTarget.Value)
        {
            // Beyond fViewDis (4 units) the owner closes in on a random point near the target using
            // radius 2; within it, it takes a point around itself from GetRandomPosExcept with nRandomSR
            // and nRandomER.
            if (Vector2.Distance(aTarget.Value.GetPos(), MyBehaviorTree.m_OwnControl.GetPos()) > fViewDis)
            {
                MoveToTargetPos.Value = MyTools.GetRandomPos(aTarget.Value.GetPos(), 2);
            }
            else
            {
                MoveToTargetPos.Value = MyTools.GetRandomPosExcept(MyBehaviorTree.m_OwnControl.GetPos(), nRandomSR, nRandomER);
            }
            return TaskStatus.Success;
        }
        NodeItem aRandomNode = Singleton<MapManager>.Instance.GetRandomNode();
        MoveToTargetPos.Value = aRandomNode.vPos;
        return TaskStatus.Success;
    }
}
