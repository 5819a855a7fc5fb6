/*
 * Action that walks ltSkillSN in order, looks up the owner's skill at each stored index and writes
 * its ID into nSkillID; it fails when no skill is found.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using System.Collections.Generic;
public class GetQuenSkill : BTActiveBase
{
    public SharedInt nSkillID;
    public List<int> ltSkillSN;
    private int n;
    public override TaskStatus OnUpdate()
    {
        int nSKILLSN = QuenSkillSN();
        BaseSkill baseSkill = MyBehaviorTree.m_OwnControl.GetSkillByIndex(nSKILLSN);
        if (null != baseSkill)
        {
            nSkillID.Value = baseSkill.m_nSkillId;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }

    /// <summary>
    /// Wraps before reading, so [2,0,1] yields 2, 0, 1, 2 on successive calls.
    /// </summary>
    public int QuenSkillSN()
    {
        if (n >= ltSkillSN.Count)
        {
            n = 0;
        }
        int nSKILLSN = n;
        n++;
        return ltSkillSN[nSKILLSN];
    }
}
