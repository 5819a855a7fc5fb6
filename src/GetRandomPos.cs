/*
 * Action that writes a destination into MoveToTargetPos and always succeeds: a random point around
 * this object using nRandomR, or a random map node when nRandomR is zero.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class GetRandomPos : BTActiveBase
{
    public SharedVector2 MoveToTargetPos;
    public int nRandomR;

    public override TaskStatus OnUpdate()
    {
        if (nRandomR != 0)
        {
            MoveToTargetPos.Value = MyTools.GetRandomPos(transform.position, nRandomR);
            return TaskStatus.Success;
        }
        NodeItem aRandomNode = Singleton<MapManager>.Instance.GetRandomNode();
        MoveToTargetPos.Value = aRandomNode.vPos;
        return TaskStatus.Success;

    }
}
