/*
 * Action that casts skill nSkillID at aTarget once on start, then stays Running while the owner
 * has a current skill.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class UseSkill : BTActiveBase
{
    public SharedControlBase aTarget;
    public SharedInt nSkillID;
    public override void OnStart()
    {
        base.OnStart();
        BaseSkill aSkill = MyBehaviorTree.m_OwnControl.GetSkillById(nSkillID.Value);
        ControlBase aTargetCom = aTarget.Value;
        // With no target nothing is cast, so the task can succeed on its first update.
        if (null != aTargetCom)
        {
            //计算目标角度
            Vector2 angle = Singleton<PlayerManager>.Instance.GetAngleByTwoControl(MyBehaviorTree.m_OwnControl, aTargetCom);
            MyBehaviorTree.m_OwnControl.UseSkill(aSkill, angle, aTargetCom, MyBehaviorTree.m_OwnControl.GetPos());
        }
    }

    // Update is called once per frame
    public override TaskStatus OnUpdate()
    {
        // Completion depends only on m_aCurSkill, so any active skill keeps this task running.
        if (null != MyBehaviorTree.m_OwnControl.m_aCurSkill)
        {
            return TaskStatus.Running;
        }

        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
        base.OnEnd();
    }
}
