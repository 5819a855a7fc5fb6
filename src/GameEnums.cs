/*
 * Category enums for combat, buffs, skills, camps and character stats. Most begin with E_None = 0,
 * so a field left at its default means no choice was made. The ones that begin with something else
 * default to a real value instead.
 */
using System;

[Serializable]
public enum T_AttackTargetNumType
{
    E_None = 0,
    E_One,
    E_Mult,
    E_Group,
}

[Serializable]
public enum T_AttackType
{
    E_None = 0,
    E_Physics,
    E_Magic,
    E_Sacred,
}

[Serializable]
public enum T_BaseCharacterAttribute
{
    E_None = 0,
    E_MoveSpeed,
    E_AttackSpeed,
    E_Attack,
    E_HP,
    E_MaxHP,
    E_PhysicsDefense,
    E_MagicDefense,
    E_MP,
    E_MaxMP,
    E_SuckBlood,
    E_ExterDamage,
    E_Stun,
    E_RevertHP,
    E_RevertMP,
    E_HurtValue,
    E_AllHurtValue,
    E_AllHurtPercentValue,
    E_Invincible,
    E_Crit,
    E_CritValue,
    E_CutHurtValue,
    E_Dodge,
    E_Baotou,
    E_Miaosha,
    E_Miansijingpai,
    E_Fuhuo,
    /// <summary>
    /// E_Max follows the last attribute; its value, 27, equals the number of entries before it.
    /// </summary>
    E_Max,
}

[Serializable]
public enum T_BuffActiveType
{
    E_None = 0,
    E_Always,
    E_Second,
    E_Attack,
    E_BeHurt,
    E_ActiveHurt,
    E_BeHurtPercent,
}

[Serializable]
public enum T_BuffDataType
{
    E_None = 0,
    E_Normal,
    E_Depend,
    E_Attack,
}

[Serializable]
public enum T_BuffType
{
    E_None = 0,
    E_UpBuff,
    E_DeBuff,
}

/// <summary>
/// T_Camp and T_PlayerType both give Player 1 and Enemy 2, so those values line up, but each has a
/// different third entry.
/// </summary>
public enum T_Camp
{
    E_None = 0,
    Player,
    Enemy,
    Neutrality,
}

[Serializable]
public enum T_EffectPoint
{
    /// <summary>
    /// There is no E_None here: the default 0 is E_CenterRot.
    /// </summary>
    E_CenterRot = 0,
    E_Center,
    E_Top,
}

[Serializable]
public enum T_MoveType
{
    E_None = 0,
    E_Move,
    E_Stand,
}

public enum T_PlayerType
{
    E_None = 0,
    Player,
    Enemy,
    Summon,
}

[Serializable]
public enum T_Quality
{
    /// <summary>
    /// Quality starts at E_Lev1 = 0, so each level's number is its value plus one.
    /// </summary>
    E_Lev1 = 0,
    E_Lev2,
    E_Lev3,
    E_Lev4,
}

[Serializable]
public enum T_SkillContinueType
{
    E_None = 0,
    E_Immediately,
    E_Continue,
}

[Serializable]
public enum T_SkillPosType
{
    /// <summary>
    /// The default 0 is E_Self.
    /// </summary>
    E_Self = 0,
    E_Enemy,
    E_Random,
}

[Serializable]
public enum T_SkillSubContinueType
{
    E_None = 0,
    E_Distance,
}

[Serializable]
public enum T_SkillType
{
    E_gongji = 0,
    E_Kongzhi,
    E_huifu,
    E_fangyu,
    E_weiyi,
}

public enum T_SpawType
{
    E_None = 0,
    E_Bullet,
    E_Summon,
    E_Enemy,
}

public enum T_StateType
{
    E_None = 0,
    E_NPCMove,
    E_PlayerMove,
}

[Serializable]
public enum T_TargetType
{
    E_None = 0,
    E_Self,
    E_Other,
}

[Serializable]
public enum T_UseType
{
    E_None = 0,
    E_Immediately,
    E_Sing,
    E_Press,
}

[Serializable]
public enum T_ValueType
{
    E_None = 0,
    E_Num,
    E_Scale,
}
