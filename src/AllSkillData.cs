/*
 * Keeps one shared set of player skills, enemy skills, level data and loading tips. InitSkill must
 * run before SetSelectPlayerSkill, which copies the first player skill into the selection. GetTips
 * picks a random tip from arrTips.
 */
using System.Collections.Generic;
using UnityEngine;


public class AllSkillData : Singleton<AllSkillData>
{
    //所有玩家主角可使用的技能
    public List<SkillData> PlayerSkill = new List<SkillData>();
    //所有关卡敌人可使用的技能
    public List<SkillData> EnemySkill = new List<SkillData>();
    //所有关卡的数据
    public List<CopeSceneData> ltCopeSceneData = new List<CopeSceneData>();
    //关卡加载时，选中使用的技能
    public List<SkillData> SelectPlayerSkill = new List<SkillData>();

    public string strTips;

    //敌人发射子弹的CD
    public float EnemySkillCD = 5;
    public string[] arrTips;
    public bool bInit = false;

    protected override void InitSingleton()
    {
        base.InitSingleton();
    }


    /// <summary>
    /// Clearing first keeps repeated calls from stacking copies of the built-in skill.
    /// </summary>
    public void InitSkill()
    {
        PlayerSkill.Clear();
        InitPlayerSkill();
    }


    public void SetSelectPlayerSkill()
    {
        SelectPlayerSkill.Clear();
        // This throws if PlayerSkill is empty, so InitSkill has to have run first.
        SelectPlayerSkill.Add(PlayerSkill[0]);
    }


    public string GetTips()
    {
        if (arrTips != null && arrTips.Length > 0)
        {
            // The int overload of Random.Range excludes the max, so with three tips the index is
            // 0, 1 or 2.
            int nTipsIndex = Random.Range(0, arrTips.Length);
            return arrTips[nTipsIndex];
        }
        return "";
    }
    void InitPlayerSkill()
    {

        // The instance is created by type name and cast, and the one hard-coded player skill is
        // then filled in field by field.
        SkillData aSkill = ScriptableObject.CreateInstance("SkillData") as SkillData;
        aSkill.nSN = 1;
        aSkill.nBulletNum = 1;
        aSkill.m_fCD = 1;
        aSkill.m_eMoveType = T_MoveType.E_Move;
        aSkill.m_eUseType = T_UseType.E_Immediately;
        aSkill.m_eSkillContinueType = T_SkillContinueType.E_Immediately;
        aSkill.m_eAttackType = T_AttackType.E_Physics;
        aSkill.m_eAttackTargetType = T_TargetType.E_Other;
        aSkill.m_eAttackTargetNumType = T_AttackTargetNumType.E_One;
        aSkill.m_eDependCharacterAttribute = T_BaseCharacterAttribute.E_Attack;
        aSkill.m_bDependBaseAttribute = false;
        aSkill.m_fAttackHurtMaxValue = 1;
        aSkill.ObjPath = "Prefer/Skill/Bullet";
        aSkill.SkillIconPath = "";
        aSkill.m_strSkillName = "普通攻击";


        PlayerSkill.Add(aSkill);
    }

  
}
