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
    private int nCurIndex;
    public override TaskStatus OnUpdate()
    {
        int nSkillSN = QuenSkillSN();
        BaseSkill baseSkill = MyBehaviorTree.m_OwnControl.GetSkillByIndex(nSkillSN);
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
        if (nCurIndex >= ltSkillSN.Count)
        {
            nCurIndex = 0;
        }
        int nIndex = nCurIndex;
        nCurIndex++;
        return ltSkillSN[nIndex];
    }
}
