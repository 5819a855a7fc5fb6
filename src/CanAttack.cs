/*
 * Condition that succeeds when the owner can attack and its countdown has reached zero.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 是否有技能释放的条件
/// </summary>
public class CanAttack : BTConditionalBase
{
    public float fSkillIntervalCD = 3f;
    public float fCD;
    public override TaskStatus OnUpdate()
    {
        if (!MyBehaviorTree.m_OwnControl.bCanAttack())
        {
            return TaskStatus.Failure;
        }
        // The countdown only runs on frames when the owner can attack.
        fCD -= PublicConst.fDeltaTime;
        if (fCD <= 0f)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // The cooldown restarts only after a success; for example, fCD of -0.01 becomes 3.
        if (fCD <= 0f)
        {
            fCD = fSkillIntervalCD;
        }
    }
}
