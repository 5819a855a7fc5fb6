
/*
 * Keeps one character's attributes in two maps, a base map and a temporary map, and reads most
 * current values as base plus temporary. Buffs sit in one master list and are also indexed by
 * activation type. Init must run before any attribute or buff access, because only
 * InitBaseAttribute creates the map keys and the per-type lists. The tick methods call buff hooks
 * by activation type. TickBuff and RemoveTempBuff first collect expired buffs, then pass them to
 * the control's DelBuff. DelBuff here rebuilds the temporary value of the affected attribute from
 * the remaining buffs.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// 角色数据类，基类
/// </summary>

public class BaseData
{
    /// <summary>
    /// 战斗Control
    /// </summary>
    public ControlBase m_aControl;
	/// <summary>
	/// Stores only the control. The attribute maps stay empty until Init runs.
	/// </summary>
	public BaseData(ControlBase aControl)
	{
		m_aControl = aControl;
    }
    /// <summary>
    /// 角色实时属性，可根据角色重新计算而来的
    /// </summary>
    public Dictionary<T_BaseCharacterAttribute, float> m_mapBaseAttribute = new Dictionary<T_BaseCharacterAttribute, float>();//角色基础属性
    /// <summary>
    /// CalculateTempAttributeByType overwrites each entry with the total contribution of the
    /// current buffs. A value written here directly is lost at the next recalculation for that
    /// attribute.
    /// </summary>
    public Dictionary<T_BaseCharacterAttribute, float> m_mapTempAttribute = new Dictionary<T_BaseCharacterAttribute, float>();//角色临时属性，可以计算回来的

    public List<SkillData> m_ltSkillData = new List<SkillData>();//角色技能数据
    /// <summary>
    /// BUFF，记录角色所有已有和临时的buff数据，可以根据激活类型取BUFF；
    /// </summary>
    public List<BaseBuff> m_ltAllBuff = new List<BaseBuff>();//角色所有BUFF
	/// <summary>
	/// Only the six activation types set up in InitBaseAttribute have lists. Adding or reading a
	/// buff of any other type throws KeyNotFoundException.
	/// </summary>
	protected Dictionary<T_BuffActiveType, List<BaseBuff>> m_mapActiveTypeBuff = new Dictionary<T_BuffActiveType, List<BaseBuff>>();//根据不同的生效类型来区分buff
    public List<BaseBuff> m_ltAddToOtherBuff = new List<BaseBuff>();//角色给其他角色添加BUFF，此时属性不该改变自身的内部的属性；
 

    /// <summary>
    /// Scratch list shared by RemoveTempBuff and TickBuff. Deletion is deferred until after the
    /// foreach over m_ltAllBuff ends, and the list must be empty again afterwards.
    /// </summary>
    List<BaseBuff> ltDelBuff = new List<BaseBuff>();

    public virtual void Init()
    {
        InitBaseAttribute();
    }

    //初始化角色基本属性
    protected virtual void InitBaseAttribute()
    {

        m_mapBaseAttribute.Clear();
        m_mapTempAttribute.Clear();
		m_mapActiveTypeBuff.Clear();

        // Starts at 1, so enum value 0 and E_Max get no key, and indexing the maps with them
        // throws. Every other attribute starts at 0 in both maps.
        for (int i = 1; i < (int)T_BaseCharacterAttribute.E_Max; ++i)
        {
            m_mapBaseAttribute.Add((T_BaseCharacterAttribute)i, 0);
            m_mapTempAttribute.Add((T_BaseCharacterAttribute)i, 0);
        }
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_MoveSpeed] = m_aControl.MoveSpeed; 
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_AttackSpeed] = m_aControl.AttackSpeed;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxHP] = m_aControl.MaxHP;
		// HP starts full, at the control's MaxHP, and MP does the same on the line below.
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_HP] = m_aControl.MaxHP;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_PhysicsDefense] = m_aControl.PhysicsDefense;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_Attack] = m_aControl.AttackValue;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxMP] = m_aControl.MaxMP;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_MP] = m_aControl.MaxMP;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_RevertHP] = m_aControl.RevertHP;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_RevertMP] = m_aControl.RevertMP;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_Dodge] = m_aControl.Dodge;
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_Miaosha] = m_aControl.Miaosha;
		// Base 1 rather than 0, so a percentage buff that depends on this attribute scales by 1
		// instead of cancelling to nothing.
		m_mapBaseAttribute[T_BaseCharacterAttribute.E_CritValue] = 1;
		m_mapActiveTypeBuff[T_BuffActiveType.E_Always] = new List<BaseBuff>();
		m_mapActiveTypeBuff[T_BuffActiveType.E_Second] = new List<BaseBuff>();
		m_mapActiveTypeBuff[T_BuffActiveType.E_Attack] = new List<BaseBuff>();
		m_mapActiveTypeBuff[T_BuffActiveType.E_BeHurt] = new List<BaseBuff>();
		m_mapActiveTypeBuff[T_BuffActiveType.E_ActiveHurt] = new List<BaseBuff>();
		m_mapActiveTypeBuff[T_BuffActiveType.E_BeHurtPercent] = new List<BaseBuff>();
	}


    #region 角色用到的实时属性 
    public float CurMoveSpeed
    {
        get
        {
            float moveSpeed = m_mapBaseAttribute[T_BaseCharacterAttribute.E_MoveSpeed] + m_mapTempAttribute[T_BaseCharacterAttribute.E_MoveSpeed];
            // Clamps to 0. For example, base 5 with temporary -8 gives -3, which is reported as 0.
            if (moveSpeed < 0)
            {
                moveSpeed = 0;
            }
            return moveSpeed;
        }
    }
    public float CurAttack
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_Attack] + m_mapTempAttribute[T_BaseCharacterAttribute.E_Attack]; }
    }
    public float CurHP
    {
        // Current HP comes from the base map alone. Temporary HP entries never affect it.
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_HP]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_HP] = value; }
    }
    public float CurMaxHP
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxHP] + m_mapTempAttribute[T_BaseCharacterAttribute.E_MaxHP]; }
    }
    public float CurMP
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MP]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_MP] = value; }
    }
    public float CurMaxMP
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxMP] + m_mapTempAttribute[T_BaseCharacterAttribute.E_MaxMP]; }
    }

    public float CurDefense
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_PhysicsDefense] + m_mapTempAttribute[T_BaseCharacterAttribute.E_PhysicsDefense]; }
    }
    public float CurRevertHPSpeed
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_RevertHP] + m_mapTempAttribute[T_BaseCharacterAttribute.E_RevertHP]; }
    }
    public float CurRevertMPSpeed
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_RevertMP] + m_mapTempAttribute[T_BaseCharacterAttribute.E_RevertMP]; }
    }
    public float CurDodge
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_Dodge] + m_mapTempAttribute[T_BaseCharacterAttribute.E_Dodge]; }
    }
    public float CurMiaosha
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_Miaosha] + m_mapTempAttribute[T_BaseCharacterAttribute.E_Miaosha]; }
    }

    public bool Invincible
    {
        get
        {
            // Both maps count here, so either a base value or a buff contribution above 0 makes
            // the character invincible.
            return m_mapBaseAttribute[T_BaseCharacterAttribute.E_Invincible] + m_mapTempAttribute[T_BaseCharacterAttribute.E_Invincible] > 0;
        }
    }

    public float BaseMoveSpeed
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MoveSpeed]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_MoveSpeed] = value; }
    }
    public float BaseAttack
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_Attack]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_Attack] = value; }
    }
    public float BaseAttackSpeed
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_AttackSpeed]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_AttackSpeed] = value; }
    }
    public float BaseMaxHP
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxHP]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxHP] = value; }
    }
    public float BaseMaxMP
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxMP]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_MaxMP] = value; }
    }
    public float BaseDefense
    {
        get { return m_mapBaseAttribute[T_BaseCharacterAttribute.E_PhysicsDefense]; }
        set { m_mapBaseAttribute[T_BaseCharacterAttribute.E_PhysicsDefense] = value; }
    }

    #endregion
    //BASE激活类型
    public List<BaseBuff> GetBuffByBuffActiveType(T_BuffActiveType eType)
    {
        return m_mapActiveTypeBuff[eType];
    }

    public void AddBuff(BaseBuff aBaseBuff)
    {
        m_ltAllBuff.Add(aBaseBuff);
        // The buff is activated before it is indexed. This call does not recalculate the temporary
        // attribute.
        aBaseBuff.SetActive(true);
		m_mapActiveTypeBuff[aBaseBuff.m_aBuffData.m_eBuffActiveType].Add(aBaseBuff);
    }

    public void BuffAttackTick()
    {
        List<BaseBuff> ltBuff = GetBuffByBuffActiveType(T_BuffActiveType.E_Attack);
        foreach (BaseBuff aBuff in ltBuff)
        {
            aBuff.AttackTick();
        }
    }
    public void BuffBeHurTick()
    {
        List<BaseBuff> ltBuff = GetBuffByBuffActiveType(T_BuffActiveType.E_BeHurt);
        foreach (BaseBuff aBuff in ltBuff)
        {
            aBuff.BeHurTick();
        }
        // The total of the percentage attribute, read once before the percentage buffs are
        // checked.
        float fSourceValue = GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_AllHurtPercentValue);
        ltBuff = GetBuffByBuffActiveType(T_BuffActiveType.E_BeHurtPercent);
        foreach (BaseBuff aBuff in ltBuff)
        {
            // Integer stage of the total. For example, 35 / 10 gives stage 3. If nCurPercent was
            // 1, it jumps to 3 with a single BeHurTick call, not one call per stage, and an equal
            // or lower stage triggers nothing.
            int nCur = (int)(fSourceValue / aBuff.m_aBuffData.fPercentValue);//计算当前位于哪一阶段，初始为0；
            if (nCur > aBuff.nCurPercent)
            {
                aBuff.nCurPercent = nCur;
                aBuff.BeHurTick();//百分比属性更改之后，再去更改之前的伤害Buff，同时算一下伤害。
            }
        }
    }

    public void BuffActiveHurTick()
    {
        List<BaseBuff> ltBuff = GetBuffByBuffActiveType(T_BuffActiveType.E_ActiveHurt);
        foreach (BaseBuff aBuff in ltBuff)
        {
            aBuff.ActiveHurTick();
        }
    }

    public void DelBuff(BaseBuff aBaseBuff)
    {
        // Unknown buffs are ignored. A known buff is removed from both collections and then its
        // attribute is recomputed, so its contribution disappears from the temporary map.
        if (m_ltAllBuff.Contains(aBaseBuff))
        {
			Debug.Log("DelBuff " + aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute);
			m_ltAllBuff.Remove(aBaseBuff);
            m_mapActiveTypeBuff[aBaseBuff.m_aBuffData.m_eBuffActiveType].Remove(aBaseBuff);
            CalculateTempAttributeByType(aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute);
        }
    }

    public void RemoveTempBuff()//关闭游戏时会执行；如果自己在关闭游戏状态就添加了temp的BUFF，是会被永久加上的
    {
        foreach (BaseBuff aBaseBuff in m_ltAllBuff)
        {
            // Buffs with m_fAllTime of 0 or more are removed. Negative durations survive this
            // call.
            if (aBaseBuff.m_aBuffData.m_fAllTime >= 0)//时效性的有时间的buff大于等于0有意义，就删除，永久buff如果不自己提前设置关闭就永远不会被删除
            {
                ltDelBuff.Add(aBaseBuff);
            }
        }
        // Removal goes through the control rather than removing here, and it runs only after
        // enumeration has finished.
        foreach (BaseBuff aBaseBuff in ltDelBuff)
        {
            m_aControl.DelBuff(aBaseBuff);
        }
        ltDelBuff.Clear();//执行完删除之后必须Clear；
    }

    public void TickBuff(float fDalteTime)
    {
        foreach (BaseBuff aBaseBuff in m_ltAllBuff)
        {
            aBaseBuff.Tick(fDalteTime);
            // A buff marks itself for removal during its own Tick by setting m_bNeedDel.
            if (aBaseBuff.m_bNeedDel)
            {
                ltDelBuff.Add(aBaseBuff);
            }
        }
        foreach (BaseBuff aBaseBuff in ltDelBuff)
        {
            m_aControl.DelBuff(aBaseBuff);
        }
        ltDelBuff.Clear();//执行完删除之后必须Clear；
    }
    public void SecondTick()
    {
        foreach (BaseBuff aBaseBuff in m_ltAllBuff)
        {
            // Only E_Second buffs count seconds. Each call adds exactly 1 and passes 1 to
            // OnEffectEvent, so this must be called once per second.
            if (aBaseBuff.m_aBuffData.m_eBuffActiveType == T_BuffActiveType.E_Second)
            {
                aBaseBuff.m_nCurSecond += 1;
                if (aBaseBuff.OnEffectEvent != null)
                {
                    aBaseBuff.OnEffectEvent(1,aBaseBuff);
                }
            }
        }
    }
    public BaseBuff GetBuffByBuffAttribute(T_BaseCharacterAttribute eType)
    {
        // Returns the first buff in insertion order whose attribute matches, or null if none does.
        return m_ltAllBuff.Find((BaseBuff b)=> { return b.m_aBuffData.m_eBaseCharacterAttribute == eType; });
    }

    public List<BaseBuff> GetBuffByBuffAttribute(T_BaseCharacterAttribute eType, List<BaseBuff> ltBaseBuff)
    {
        // Where never returns null, so the result is always a new list, empty when no buff
        // matches.
        return ltBaseBuff.Where((BaseBuff b) => { return b.m_aBuffData.m_eBaseCharacterAttribute == eType; })?.ToList();
    }

    public List<BaseBuff> GetBuffByDependAttribute(T_BaseCharacterAttribute eType, List<BaseBuff> ltBaseBuff)
    {
        return ltBaseBuff.Where((BaseBuff b) => { return b.m_aBuffData.m_eDependCharacterAttribute == eType; })?.ToList();
    }

    /// <summary>
    /// With bBase true, only the base map is read. Otherwise the result is base plus temporary.
    /// Either way, a key that was never added throws.
    /// </summary>
    public float GetBaseOrCurAttributeByType(T_BaseCharacterAttribute eType, bool bBase = false)
    {
        if (bBase)
        {
            return m_mapBaseAttribute[eType];
        }
        else
        {
            return m_mapBaseAttribute[eType] + m_mapTempAttribute[eType];
        }
    }
    public float GetTempAttributeByType(T_BaseCharacterAttribute eType)
    {
        if (m_mapTempAttribute.ContainsKey(eType))
        {
            return m_mapTempAttribute[eType];
        }
        else
        {
            return 0f;
        }
    }
    public void SetTempAttributeByType(T_BaseCharacterAttribute eType, float fValue)
    {
        if (!m_mapTempAttribute.ContainsKey(eType))
            m_mapTempAttribute.Add(eType, 0);
        m_mapTempAttribute[eType] = fValue;
    }

    public void AddAttributeByType(T_BaseCharacterAttribute eType, float fValue, bool bBase)
    {
        Dictionary<T_BaseCharacterAttribute, float> AttributeDic = bBase ? m_mapBaseAttribute : m_mapTempAttribute;
        if (!AttributeDic.ContainsKey(eType))
            AttributeDic.Add(eType, 0);
        // HP always goes through CurHP, which writes the base map, even when bBase is false. Any
        // other attribute is added to the map that bBase selects.
        if (eType == T_BaseCharacterAttribute.E_HP)
        {
            CurHP += fValue;//通过计算属性加减血量时要调用加血和减血的方法
        }
        else
            AttributeDic[eType] += fValue;
    }
    /// <summary>
    /// Rebuilds the temporary value of eType from every buff on it that does not change base
    /// attributes. For example, a non-immediate buff with m_fCurValue 0.2 that depends on base
    /// Attack 100 adds 20, and an immediate buff with 5 adds 5. The total of 25 then replaces the
    /// old temporary value instead of adding to it.
    /// </summary>
    public float CalculateTempAttributeByType(T_BaseCharacterAttribute eType)
    {
        List<BaseBuff> ltTempBuff = GetBuffByBuffAttribute(eType, m_ltAllBuff);
        float value = 0;
        foreach (var tempBuff in ltTempBuff)
        {
            if (!tempBuff.bChangeBaseAttribute())
            {
                float baseValue = 1;
                if (tempBuff.m_aBuffData.m_eDependCharacterAttribute != T_BaseCharacterAttribute.E_None)//对百分数相关，需要依赖原始属性；
                {
                    // Uses the base value only, so buffs on the depended attribute do not
                    // compound.
                    baseValue = GetBaseOrCurAttributeByType(tempBuff.m_aBuffData.m_eDependCharacterAttribute, true);//依赖原始属性值，依赖暴击倍率很重要
                }
                if(tempBuff.m_aBuffData.m_bImmediately)
                {
                    value += tempBuff.m_fCurValue;//临时属性增加是，必须是最开始的原始值加上增加的部分,依赖原始属性计算
                }
                else
                {
                    value += baseValue * tempBuff.m_fCurValue;//临时属性增加是，必须是最开始的原始值加上增加的部分,依赖原始属性计算
                }
            }
        }
        float oldValue = GetBaseOrCurAttributeByType(eType);
        SetTempAttributeByType(eType, value);
        float newValue = GetBaseOrCurAttributeByType(eType);
        // Only MaxHP reports its change. For example, going from 200 to 225 passes 25 and 200 to
        // the control.
        if (eType == T_BaseCharacterAttribute.E_MaxHP)
        {
            float fdelValue = newValue - oldValue;
            m_aControl.MaxHpChange(fdelValue, oldValue);
        }
        return value;//返回计算后的临时属性值
    }
}
