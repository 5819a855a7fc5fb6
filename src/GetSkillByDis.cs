/*
 * Chooses a skill by distance to m_aTarget and always succeeds. TargetDis is read here, not
 * computed.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class GetSkillByDis : BTActiveBase
{
    public SharedInt nSkillID;
    public SharedFloat TargetDis;
    public SharedControlBase m_aTarget;
    public float fNear = 3f;
    public float fMid = 6f;
    public List<int> ltSkillSN;
    public override TaskStatus OnUpdate()
    {
        Vector2 vOwnPos = this.MyBehaviorTree.m_OwnControl.GetPos();
        Vector2 dir = m_aTarget.Value.GetPos() - vOwnPos;
        // The ray goes only as far as TargetDis on the wall layer; any hit means a wall lies
        // between owner and target.
        RaycastHit2D hit = Physics2D.Raycast(MyBehaviorTree.m_OwnControl.GetPos(), dir, this.TargetDis.Value, PublicConst.WallLayer);
        //先检查是不是在墙后面
        if (null != hit.collider)
        {
            // ltSkillSN needs at least three entries: index 2 for walled or far targets, 1 for mid
            // range, 0 for near.
            nSkillID.Value = this.MyBehaviorTree.m_OwnControl.GetSkillByIndex(ltSkillSN[2]).m_nSkillId;
        }
        else if (this.TargetDis.Value >= fMid)
        {
            nSkillID.Value = this.MyBehaviorTree.m_OwnControl.GetSkillByIndex(ltSkillSN[2]).m_nSkillId;
        }
        else if (this.TargetDis.Value < fMid && this.TargetDis.Value >= fNear)
        {
            nSkillID.Value = this.MyBehaviorTree.m_OwnControl.GetSkillByIndex(ltSkillSN[1]).m_nSkillId;
        }
        else
        {
            nSkillID.Value = this.MyBehaviorTree.m_OwnControl.GetSkillByIndex(ltSkillSN[0]).m_nSkillId;
        }

        return TaskStatus.Success;
    }

    public int RandomSkillSN()
    {
        int nIndex = Random.Range(0, ltSkillSN.Count);
        return ltSkillSN[nIndex];
    }
}
