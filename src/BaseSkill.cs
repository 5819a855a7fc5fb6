/*
 * Runs one skill from start to end for its owning fighter: Init picks a gate from the use type,
 * Start records target, direction and origin, and each Tick waits on the gate. Once the gate opens
 * the skill activates a single time, playing sound, starting cooldown, adding self buffs and
 * spawning bullets through the owner. Instant skills end on that tick, while continue skills keep
 * ticking, possibly moving the owner, until m_fContinueTime runs out. Cooldown counts down
 * separately through TickCD, and damage scales with the gate's charge fraction.
 */
using UnityEngine;

public class BaseSkill 
{
    public SkillData m_aSkillData;
    public BaseBuff[] arrSelfBaseBuff;
    public BaseBuff[] arrOtherBaseBuff;
    public BaseFreeSkillBefore m_aBaseFreeSkillBefore;

    public int m_nSkillId;

    protected bool bStart;
    protected float fBeforeStartTime;

    public float m_fCurCD;
    public int m_nMagicCost;
    public float m_fContinueTime;

    public Vector2 vAngle = Vector2.zero;
    public float fStartAngle;
    public ControlBase m_aControlBase;
    public Vector3 m_aSkillPos;

    public ControlBase m_aEnemy;

    public bool bChangeBaseAttribute()
    {
        // True when the skill depends on base attributes or depends on HP or MP; GetDamage passes
        // the result to choose between base and current values.
        if (m_aSkillData.m_bDependBaseAttribute|| m_aSkillData.m_eDependCharacterAttribute== T_BaseCharacterAttribute.E_HP
            || m_aSkillData.m_eDependCharacterAttribute == T_BaseCharacterAttribute.E_MP)
            return true;

        return false;
    }

    protected bool m_bRealDoStart;
    public virtual void Init(SkillData aSkillData, ControlBase aControlBase)
    {
        
        m_aSkillData = aSkillData;
        m_aControlBase = aControlBase;
        m_nMagicCost = m_aSkillData.m_nMagicCost;

        bool bPlayer = aControlBase as PlayerControl != null;


        m_fContinueTime = aSkillData.m_fContinueTime;
        switch (m_aSkillData.m_eUseType)
        {
            case T_UseType.E_Immediately:
                FreeSkillBeforeImmediately freeSkillBeforeImmediately = new FreeSkillBeforeImmediately(m_aSkillData.m_eUseType, bPlayer,aSkillData.m_bShowArrows);
                m_aBaseFreeSkillBefore = freeSkillBeforeImmediately;
                break;
            case T_UseType.E_Sing:
                FreeSkillBeforeSing freeSkillBeforeSing = new FreeSkillBeforeSing(m_aSkillData.m_eUseType, bPlayer);
                freeSkillBeforeSing.m_fSingTime = m_aSkillData.m_fSingTime;
                m_aBaseFreeSkillBefore = freeSkillBeforeSing;
                break;
            case T_UseType.E_Press:
                FreeSkillBeforePress freeSkillBeforePress = new FreeSkillBeforePress(m_aSkillData.m_eUseType, bPlayer);
                // Press skills reuse m_fSingTime as their full-charge time.
                freeSkillBeforePress.m_fPressTime = m_aSkillData.m_fSingTime;
                m_aBaseFreeSkillBefore = freeSkillBeforePress;
                break;
        }
    }

    public virtual void Start(ControlBase enemy, Vector2 _vAngle, Vector3 vSkillPos)
    {
        m_aSkillPos = vSkillPos;
        m_aEnemy = enemy;
        m_fContinueTime = m_aSkillData.m_fContinueTime;
        vAngle = _vAngle;
        fStartAngle = MyTools.GetAngleByDir(vAngle);

        // Cleared so that Tick activates this cast only once, even while a continue skill keeps
        // ticking.
        m_bRealDoStart = false;
    }

    public void StartCD()
    {
        m_fCurCD = m_aSkillData.m_fCD;
        // Only the player's skills report cooldown starts as Cmd_StartCD.
        if (m_aControlBase.m_PlayerType == T_PlayerType.Player)
        {
            Cmd_StartCD aStartCD = new Cmd_StartCD();
            aStartCD.nSkillID = m_nSkillId;
            aStartCD.fCD = m_fCurCD;
            Singleton<CommandManager>.Instance.VQueueCommand(aStartCD);
        }

    }
 
    public bool InCD()
    {
        if (m_fCurCD > 0)
        {
            return true;
        }
        return false;
    }

    public float CDScale()
    {      
        // Remaining cooldown fraction: 1 when the cooldown has just started and 0 when the skill
        // is ready.
        return m_aSkillData.m_fCD > 0 ? m_fCurCD / m_aSkillData.m_fCD : 0;
    }

    public virtual void PressUp()
    {
        m_aBaseFreeSkillBefore.PressUp();
    }

    public virtual float PressScale()
    {
        return  m_aBaseFreeSkillBefore.PressScale();
    }
    public virtual void TickCD(float fTime)
    {
        if (m_fCurCD > 0)
        {
            m_fCurCD -= fTime;
            // Clamped at 0 so InCD turns false and CDScale never goes negative.
            if(m_fCurCD<0)
            {
                m_fCurCD = 0;
            }
        }
    }

    public virtual void Tick(float fTime)
    {
        m_aBaseFreeSkillBefore.Tick(fTime);
        if (!m_aBaseFreeSkillBefore.CanFree())
        {          
            return;          
        }

        DoRealStartSkill();

        // Continue skills run for m_fContinueTime counted from the first tick the gate opens;
        // other types end on that same tick.
        if (m_aSkillData.m_eSkillContinueType == T_SkillContinueType.E_Continue)
        {
            ContinueActiveTick(fTime);

            m_fContinueTime -= fTime;
            if (m_fContinueTime <= 0)
            {
                m_aControlBase.bGlissade = true;
                End();
            }
        }
        else
        {
            End();
        }
    }

    protected void DoRealStartSkill()
    {
        if(!m_bRealDoStart)
        {
            ActiveSkill();
            m_bRealDoStart = true;
        }
    }

    protected virtual void ContinueActiveTick(float fTime)
    {
        if (m_aSkillData.fMoveDis>0&&m_aSkillData.m_fContinueTime>0)
        {
            // Speed spreads fMoveDis over the whole duration, e.g. 6 units over 0.5 s gives 12 per
            // second, scaled by the length of vAngle; bGlissade is off until the move is over.
            float fSpeed = m_aSkillData.fMoveDis / m_aSkillData.m_fContinueTime;
            m_aControlBase.MoveVector = vAngle * fSpeed;
            m_aControlBase.bGlissade = false;
        }
    }

    protected void ActiveSkill()
    {
        PlaySkillSound();
        StartCD();

        if (m_aSkillData.arrSelfBaseBuff != null)
        {
            for (int i = 0; i < m_aSkillData.arrSelfBaseBuff.Length; i++)
            {
                BaseBuff bf = new BaseBuff(m_aSkillData.arrSelfBaseBuff[i]);
                m_aControlBase.AddBuff(bf);
            }
        }

        FreeBullet();
    }


    protected void PlaySkillSound()
    {
        if (!string.IsNullOrEmpty(m_aSkillData.m_SoundPath))
        {
            Singleton<AudioManager>.Instance.PlaySound(m_aSkillData.m_SoundPath);
        }
    }

    protected int GetDamage()
    {
        // Damage is MyTools.Lerp of the min and max hurt values by the charge fraction, multiplied
        // by the depended attribute, or by 1 when there is none; e.g. 15 with an attribute of 2.5
        // gives 37 after truncation.
        float fscale= MyTools.Lerp(m_aSkillData.m_fAttackHurtMinValue, m_aSkillData.m_fAttackHurtMaxValue,PressScale());
        float fScaleDamage = 1;

        if (m_aSkillData.m_eDependCharacterAttribute != T_BaseCharacterAttribute.E_None)
        {
          fScaleDamage= m_aControlBase.m_aPlayerData.GetBaseOrCurAttributeByType(m_aSkillData.m_eDependCharacterAttribute,bChangeBaseAttribute());
        }

        return (int)(fScaleDamage * fscale);
    }

    protected virtual void FreeBullet()
    {
        for (int i =0;i< m_aSkillData.nBulletNum;i++)
        {
            GameObject aBullet = Singleton<ResouceLoadManager>.Instance.LoadObj(m_aSkillData.ObjPath);
            // Each bullet adds the owner's E_ExterDamage to the skill damage, truncated to int;
            // all bullets share the spawn point and fStartAngle, and nBulletNum 0 spawns none.
            float fDamage = GetDamage() +  m_aControlBase.m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_ExterDamage);

            aBullet.transform.position = m_aSkillPos;

            m_aControlBase.FreeBullet(m_aEnemy, m_nSkillId, aBullet,(int)fDamage, fStartAngle);
        }
    }

    public virtual void End()
    {
        // Re-arms the gate so the next cast waits again before firing.
        m_aBaseFreeSkillBefore.Release();
        m_aControlBase.SkillEnd();
    }

    public virtual void Release()
    {

    }

    public bool CanMove()
    {
        // Only E_Move lets the owner keep moving while the skill runs.
        if (m_aSkillData.m_eMoveType == T_MoveType.E_Move)
        {
            return true;
        }
        return false;
    }

}
