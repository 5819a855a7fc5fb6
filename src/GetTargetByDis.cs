using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class GetTargetByDis : BTActiveBase
{
    public SharedControlBase aTarget;
    public SharedFloat fDis;
    //是否在玩家附近选怪
    public bool bSelectPlayer = false;
    // The search radius is fDis as first read; fDis then holds the distance to the target.
    float fSearchDis = -1;
    // Update is called once per frame
    public override TaskStatus OnUpdate()
    {
        if (bSelectPlayer)
        {
            aTarget.Value = Singleton<PlayerManager>.Instance.PlayerControlCom;
            fDis.Value = Vector2.Distance(aTarget.Value.GetPos(), MyBehaviorTree.m_OwnControl.GetPos());
        }
        else
        {
            //OwnControl 是这个行为树的所有者
            // 选n米以内的 距离来自己最近的目标
            if (fSearchDis < 0)
            {
                fSearchDis = fDis.Value;
            }
            aTarget.Value = Singleton<PlayerManager>.Instance.GetNearEnemyControlBase(MyBehaviorTree.m_OwnControl, fSearchDis);
            if (null == aTarget.Value)
            {
                fDis.Value = 0f;
                return TaskStatus.Failure;
            }
            else
            {
                fDis.Value = Vector2.Distance(aTarget.Value.GetPos(), MyBehaviorTree.m_OwnControl.GetPos());
            }
        }
        return TaskStatus.Success;
    }
}
