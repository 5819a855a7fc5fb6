/*
 * Builds the player's data and, during Init, takes the selected player skills from AllSkillData
 * and adds the self buffs of every passive skill to the player once at start.
 */
using UnityEngine;

public class PlayerData : BaseData
{
    public PlayerControl m_aPlayerControl;
    public PlayerData(ControlBase aControlBase) : base(aControlBase)
    {
        m_aPlayerControl = m_aControl as PlayerControl;
    }

    public override void Init()
    {
        base.Init();
        InitSkillData();
    }

    void InitSkillData()
    {
        m_ltSkillData = Singleton<AllSkillData>.Instance.SelectPlayerSkill;

        foreach (SkillData aSkillData in m_ltSkillData)
        {
            // Null entries are skipped; only skills with m_bInitiative false add buffs here.
            if(aSkillData != null&&!aSkillData.m_bInitiative)
            {
                foreach (BuffDataBase aBuffData in aSkillData.arrSelfBaseBuff)
                {
                    BaseBuff aBuff = new BaseBuff(aBuffData);
                    m_aPlayerControl.AddBuff(aBuff);
                }
            }

        }

    }
}
