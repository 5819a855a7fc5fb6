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
            // Beyond 4 units the owner closes in on a random point near the target using radius 2;
            // within 4 units it takes a point around itself from GetRandomPosExcept with nRandomSR
            // and nRandomER.
            if (Vector2.Distance(aTarget.Value.GetPos(), MyBehaviorTree.m_OwnControl.GetPos()) > 4f)
            {
                MoveToTargetPos.Value = MyTools.GetRandomPos(aTarget.Value.GetPos(), 2);
            }
            else
            {
                Vector3 aa = MyTools.GetRandomPosExcept((Vector3)MyBehaviorTree.m_OwnControl.GetPos(), nRandomSR, nRandomER);
                MoveToTargetPos.Value = aa;
            }
            return TaskStatus.Success;
        }
        NodeItem aCurNode2 = Singleton<MapManager>.Instance.GetRandomNode();
        MoveToTargetPos.Value = aCurNode2.vPos;
        return TaskStatus.Success;
    }
}
