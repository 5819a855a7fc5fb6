/*
 * Skill configuration data.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds this type under DesignData/Skill in the editor's Create menu, so each skill
/// is a separate asset.
/// </summary>
[CreateAssetMenu(menuName = "DesignData/Skill")]
public class SkillData : DesignDataBase
{
    [Header("技能名称")]
    public string m_strSkillName;
    [Header("技能描述")]
    [Multiline]
    public string strDescribe;
    [Header("技能图标，格式：图集路径:图片名")]
    public string SkillIconPath;
    [Header("子弹预制体路径")]
    public string ObjPath;
    [Header("音效路径")]
    public string m_SoundPath;
    [Header("技能品质")]
    public T_Quality m_eQuality;
    [Header("技能类型（按钮上的文字）")]
    public T_SkillType m_eSkillType;
    [Header("释放方式：立即、吟唱、蓄力")]
    public T_UseType m_eUseType;
    [Header("释放时能否移动")]
    public T_MoveType m_eMoveType;
    [Header("立即结束还是持续")]
    public T_SkillContinueType m_eSkillContinueType;
    [Header("攻击类型")]
    public T_AttackType m_eAttackType;
    [Header("攻击目标类型")]
    public T_TargetType m_eAttackTargetType;
    [Header("攻击目标数量")]
    public T_AttackTargetNumType m_eAttackTargetNumType;

    [Header("伤害 = 依赖属性 * 伤害系数，不依赖属性选None")]
    public T_BaseCharacterAttribute m_eDependCharacterAttribute;
    [Header("依赖的属性是否为基础值")]
    public bool m_bDependBaseAttribute;
    [Header("目标有该属性时，伤害乘以m_fHurtDependValue")]
    public T_BaseCharacterAttribute m_eHurtDependCharacterAttribute;
    [Header("是否开启上面的伤害加成")]
    public bool m_bHurtDependPerpetual;
    /// <summary>
    /// This field has no Header of its own, so it shows right under the toggle above. Its default
    /// of 1 leaves damage unchanged when the bonus is applied.
    /// </summary>
    public float m_fHurtDependValue = 1;
    /// <summary>
    /// If the interpolation is linear as the header says, a half charge with a minimum of 2 and a
    /// maximum of 4 gives a coefficient of 3.
    /// </summary>
    [Header("伤害系数，蓄力时按蓄力比例在最小和最大之间插值")]
    public float m_fAttackHurtMinValue;
    public float m_fAttackHurtMaxValue;

    [Header("冷却时间")]
    public float m_fCD;
    [Header("吟唱时间，蓄力技能为蓄满时间")]
    public float m_fSingTime;
    [Header("持续时间")]
    public float m_fContinueTime;
    [Header("消耗魔法")]
    public int m_nMagicCost;
    /// <summary>
    /// Defaults to 1, so a newly created skill asset has one bullet.
    /// </summary>
    [Header("子弹数量")]
    public int nBulletNum = 1;
    [Header("持续时间内的位移距离（冲刺）")]
    public float fMoveDis;
    /// <summary>
    /// Defaults to true, so a newly created skill is active unless the box is cleared.
    /// </summary>
    [Header("主动技能，不勾选为被动技能（开局给自己加buff）")]
    public bool m_bInitiative = true;
    [Header("是否显示瞄准箭头")]
    public bool m_bShowArrows;
    [Header("朝移动方向释放")]
    public bool UseMoveDir;
    [Header("命中时震屏")]
    public bool bShake;
    [Header("第几关解锁")]
    public int m_nCopeSceneIndex;

    /// <summary>
    /// Both buff arrays start empty rather than null, so a fresh asset holds no buffs.
    /// </summary>
    [Header("释放时给自己加的buff")]
    public BuffDataBase[] arrSelfBaseBuff = new BuffDataBase[0];
    [Header("命中时给目标加的buff")]
    public BuffDataBase[] arrOtherBaseBuff = new BuffDataBase[0];
}
