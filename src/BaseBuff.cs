/*
 * Holds one buff's runtime state on top of its BuffDataBase config and reports effects by raising
 * OnEffectEvent with an int code and the buff itself. Tick adds elapsed time and, once the
 * configured total time is reached, only flags the buff for deletion so the owner can remove it
 * later. AttackTick and SecondTick count hits or seconds for buffs of the matching activation type
 * and raise the event. BeHurTick and ActiveHurTick raise it with no conditions.
 */
using System;
using UnityEngine;


public class BaseBuff
{
    /// <summary>
    /// Codes raised in this class: 1 from SecondTick, 2 from AttackEffect, 3 from BeHurTick, 4 from
    /// ActiveHurTick.
    /// </summary>
    public Action<int,BaseBuff> OnEffectEvent;//行为，效果1:OnTick 2:Attack

    public int m_nBuffId;

    public T_TargetType m_eOwn = T_TargetType.E_Other;
    public int m_nOwnId = 0;
    public BuffDataBase m_aBuffData;
    public bool m_bActive = true;
    float m_fCurTime = 0;
    public bool m_bNeedDel = false;//在update中删除掉，避免直接调用奔溃

    public int m_nCurSecond;
    public int m_nCurAttackNum;
    public float m_fCurValue;
    public int nCurPercent;

    public GameObject m_aEffectObj;


    public BaseBuff(BuffDataBase _aBuffData)
    {
        m_aBuffData = _aBuffData;
    }

    /// <summary>
    /// A buff is active only while m_bActive is set and it has not been flagged for deletion; once
    /// flagged, nothing in this class clears the flag.
    /// </summary>
    public bool IsBuffActive()
    {
        if (!m_bActive || m_bNeedDel)
        {
            return false;
        }
        return true;
    }

    public void SetNeedDel()
    {
        m_bNeedDel = true;
    }

    public virtual void SetActive(bool bActive)
    {
        m_bActive = bActive;
    }

    /// <summary>
    /// True when the config sets the flag or the affected attribute is HP or MP, so HP and MP buffs
    /// always count.
    /// </summary>
    public bool bChangeBaseAttribute()
    {
        if (m_aBuffData.m_bBaseAttribute
            || m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_HP
            || m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_MP)
        {
            return true;
        }
        return false;
    }

    public bool bDependBaseAttribute()
    {
        if (m_aBuffData.m_bDependBaseAttribute || m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_HP || m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_MP)
        {
            return true;
        }

        return false;
    }

    public virtual void Tick(float fTime)
    {
        if (!IsBuffActive())
        {
            return;
        }

        m_fCurTime += fTime;

        // A negative m_fAllTime skips this check, so such a buff never expires by time; with
        // m_fAllTime 5 and 1-second ticks, the fifth tick flags it.
        if (m_aBuffData.m_fAllTime >= 0 && m_fCurTime >= m_aBuffData.m_fAllTime)
        {
            SetNeedDel();
            return;
        }

    }

    //受击
    public virtual void BeHurTick()
    {
        OnEffectEvent?.Invoke(3,this);
    }

    //攻击
    public virtual void ActiveHurTick()
    {
        OnEffectEvent?.Invoke(4, this);
    }

    /// <summary>
    /// With m_nAttackNum 3, the first two calls raise the effect and the third raises it once more
    /// and flags the buff for deletion.
    /// </summary>
    public virtual void AttackTick()
    {
        if (m_aBuffData.m_eBuffActiveType == T_BuffActiveType.E_Attack)
        {
            m_nCurAttackNum++;
            if (m_nCurAttackNum >= m_aBuffData.m_nAttackNum)
            {
                AttackEffect();
                SetNeedDel();
                return;
            }
            else
            {
                AttackEffect();
            }
        }
    }

    public virtual void AttackEffect()
    {
        OnEffectEvent?.Invoke(2, this);
    }

    public virtual void SecondTick()
    {
        if (m_aBuffData.m_eBuffActiveType == T_BuffActiveType.E_Second)
        {
            m_nCurSecond++;
            OnEffectEvent?.Invoke(1, this);
        }
    }

}
