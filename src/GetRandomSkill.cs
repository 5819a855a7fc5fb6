/*
 * Action that picks a random index from ltSkillSN and writes that skill's ID into nSkillID.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class GetRandomSkill : BTActiveBase
{
    public SharedInt nSkillID;
    public List<int> ltSkillSN;
    // Update is called once per frame
    public override TaskStatus OnUpdate()
    {
        //随机取技能
        int nSkillSN = this.RandomSkillSN();
        BaseSkill aSkill = this.MyBehaviorTree.m_OwnControl.GetSkillByIndex(nSkillSN);
        if (null != aSkill)
        {
            nSkillID.Value = aSkill.m_nSkillId;
            return TaskStatus.Success;
        }

        // Fails without changing nSkillID when the owner has no skill at that index.
        return TaskStatus.Failure;
    }

    public int RandomSkillSN()
    {
        // Random.Range on ints excludes the upper bound, so every entry is equally likely; the
        // list must not be empty.
        int nIndex = Random.Range(0, ltSkillSN.Count);
        return ltSkillSN[nIndex];
    }
}
