/*
 * Behaviour-tree condition that fails while the owner cannot attack or the countdown is still
 * running. Otherwise it writes a random skill's ID into nSkillID and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;
/// <summary>
/// 选择技能
/// </summary>
public class AutoSelectSkill : BTConditionalBase
{
    public SharedInt nSkillID;
    public float fSkillIntervalCD = 3;

    /// <summary>
    /// The first pick waits until this 1 drains at PublicConst.fDeltaTime per update; after each
    /// pick, the wait resets to fSkillIntervalCD.
    /// </summary>
    float fCD = 1;
    public override TaskStatus OnUpdate()
    {
        if (!MyBehaviorTree.m_OwnControl.bCanAttack())
        {
            return TaskStatus.Failure;
        }
        fCD -= PublicConst.fDeltaTime;
        if (fCD <= 0)
        {
            BaseSkill baseSkill = GetRandomSkill();
            nSkillID.Value = baseSkill.m_nSkillId;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        if (fCD <= 0)
        {
            fCD = fSkillIntervalCD;
        }
    }
    public BaseSkill GetRandomSkill()
    {
        int nRandonInt = Random.Range(0, MyBehaviorTree.m_OwnControl.m_ltSkill.Count);
        return MyBehaviorTree.m_OwnControl.m_ltSkill[nRandonInt];
    }
}
