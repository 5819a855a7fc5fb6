/*
 * Defines an editor-created asset holding one buff's design settings: display name, icon,
 * description, quality, effect prefab path and attach point, the attribute it changes, the
 * amounts, duration and trigger type. ControlBase.CalculateBuffAttribute uses m_fValue when the
 * buff starts and m_fStepValue on each later effect event, and applies the result either to a base
 * attribute or to the buff's accumulated current value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DesignData/Buff")]
public class BuffDataBase : DesignDataBase {
    [Header("buff名称")]
    public string m_strBuffName;
    [Header("buff图标")]
    public string IconPath;
    [Header("buff描述")]
    [Multiline]
    public string strDescribe;
    [Header("buff品质")]
    public T_Quality m_eQuality;
    [Header("特效自动消失")]
    public bool bEffectAutoDestroy;
    [Header("特效挂点")]
    public T_EffectPoint m_eEffectPoint;
    [Header("buff特效路径")]
    public string EffectPath;
    [Header("增减益类型")]
    public T_BuffType m_eBuffType;
    
    [Header("下面两个个参数，是表示buff是否依赖属性值，不依赖属性选None")]
    [Header("最终的结果是：DependCharacterAttribute  * m_fValue，如果不依赖属性，则直接是m_fValue")]
    public T_BaseCharacterAttribute m_eDependCharacterAttribute;//可以选None
    [Header("buff开始的具体的数值")]
    public float m_fValue;
    [Header("每秒或者每次攻击的增量")]
    public float m_fStepValue;
    [Header("依赖的属性是否为基础值，打钩表示基础值")]
    public bool m_bDependBaseAttribute = true;

    [Header("下面三个参数表示改变的哪个属性")]
    public T_BaseCharacterAttribute m_eBaseCharacterAttribute;
    [Header("改变的属性是否为基础值，还是临时值，打钩表示基础值")]
    public bool m_bBaseAttribute = true;

    [Header("是否里面生效")]
    public bool m_bImmediately = true;

    [Header("攻击次数")]
    public int m_nAttackNum;
    [Header("持续时间")]
    public float m_fAllTime;
    [Header("buff生效类型")]
    public T_BuffActiveType m_eBuffActiveType;
    [Header("配合着百分比相关的生效条件。比如说每损失5%的血量除非，则填0.05即可")]
    public float fPercentValue;
    
}
