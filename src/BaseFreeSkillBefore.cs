/*
 * Gates when a started skill may actually fire: BaseSkill ticks its gate each frame and fires once
 * CanFree returns true, then calls Release on End to re-arm it. Immediate skills fire at once, or
 * wait for PressUp when arrows are shown. Sing skills wait out m_fSingTime, and press skills
 * charge until m_fPressTime or PressUp, reporting the charge through PressScale.
 */
using UnityEngine;

public class BaseFreeSkillBefore
{
    bool bPlayer;
    public T_UseType m_eUseType;

    protected bool m_bCanFree;

    public BaseFreeSkillBefore(T_UseType eUseType,bool _bPlayer)
    {
        m_eUseType = eUseType;
        bPlayer = _bPlayer;
    }

    public bool CanFree()
    {
        // Non-player casters skip every wait.
        if (!bPlayer)
            return true;

     return   m_bCanFree;
    }
    public virtual void Tick(float fTime)
    {

    }
    public virtual void Release()
    {

    }

    public virtual void PressUp()
    {

    }
    public virtual float PressScale()
    {
        return 1;
    }
}

public class FreeSkillBeforeImmediately : BaseFreeSkillBefore
{
    bool m_bShowArrows;
    public FreeSkillBeforeImmediately(T_UseType eUseType, bool bPlayer,bool bShowArrows)
        :base(eUseType,bPlayer)
    {
        m_bShowArrows = bShowArrows;
        if (m_bShowArrows)
            m_bCanFree = false;
        else
            m_bCanFree = true;
    }

    public override void Release()
    {
        if (m_bShowArrows)
            m_bCanFree = false;

    }

    public override void PressUp()
    {
        m_bCanFree = true;
    }
}

public class FreeSkillBeforeSing : BaseFreeSkillBefore
{
    public float m_fSingTime;
    public float fBeforeStartTime;
    public FreeSkillBeforeSing(T_UseType eUseType, bool bPlayer) : base(eUseType, bPlayer)
    {
    }

    public override void Tick(float fTime)
    {
        if (!m_bCanFree)
        {
            fBeforeStartTime += fTime;

            // The comparison is >=, so a sing time of 0 lets the skill fire on its first tick.
            if(fBeforeStartTime>= m_fSingTime)
            {
                m_bCanFree = true;
            }
        }
    }

    public override void Release()
    {
        fBeforeStartTime = 0;
        m_bCanFree = false;
    }
}

public class FreeSkillBeforePress : BaseFreeSkillBefore
{
    public float m_fPressTime;
    public float fBeforeStartTime;

    public FreeSkillBeforePress(T_UseType eUseType, bool bPlayer) : base(eUseType, bPlayer)
    {
    }

    public override void Tick(float fTime)
    {
        if (!m_bCanFree)
        {
            fBeforeStartTime += fTime;

            if (fBeforeStartTime >= m_fPressTime)
            {
                fBeforeStartTime = m_fPressTime;
                m_bCanFree = true;
            }
        }
    }

    /// <summary>
    /// Charge fraction from 0 to 1; e.g. a press time of 2 released after 0.5 gives 0.25, since
    /// Tick stops counting once PressUp sets m_bCanFree; a press time of 0 returns 1 instead of
    /// dividing by zero.
    /// </summary>
    public override float PressScale()
    {
        if (m_fPressTime == 0)
            return 1;


        return fBeforeStartTime / m_fPressTime;
    }

    public override void Release()
    {
        fBeforeStartTime = 0;
        m_bCanFree = false;
    }

    public override void PressUp()
    {
        m_bCanFree = true;
    }
}
