/*
 * Keeps one registry of all fighters and bullets, plus references to the player and the boss. Tick
 * collects dead fighters and deletes them afterwards. Each deletion notifies listeners for
 * non-boss fighters, releases the fighter and destroys its object. Queries find fighters within a
 * radius, or the nearest living fighter of another camp and the offset toward it. Release tears
 * down the player, then every other fighter, then the bullets.
 */
using System.Collections.Generic;
using UnityEngine;

class PlayerManager : Singleton<PlayerManager>
{
    private PlayerControl m_aPlayerControl;

    public PlayerControl PlayerControlCom { get => m_aPlayerControl; set => m_aPlayerControl = value; }
    public EnemyControl BossControl { get => m_aBossControl; set => m_aBossControl = value; }

    private EnemyControl m_aBossControl;
    public List<ControlBase> m_ltControlBase = new List<ControlBase>();
    public List<BulletBase> m_ltBulletBase = new List<BulletBase>();
    public void Tick()
    {
        // Dead fighters are gathered first and removed in a second loop, because DelControlBase
        // removes from m_ltControlBase and changing a list during foreach throws.
        foreach(ControlBase aControlBase in m_ltControlBase)
        {
            if (aControlBase.bDie)
                ltDel.Add(aControlBase);
        }

        foreach (ControlBase aControlBase in ltDel)
        {
            DelControlBase(aControlBase);
        }

        ltDel.Clear();
    }

    public ControlBase GetControlBaseByID(int nID)
    {
        foreach (ControlBase aControlBase in m_ltControlBase)
        {
            if (aControlBase.nID == nID)
            {
                return aControlBase;

            }
        }

        return null;
    }

    public void AddBullet(BulletBase a)
    {
        m_ltBulletBase.Add(a);
    }

    public void DelBullet(BulletBase a)
    {
        m_ltBulletBase.Remove(a);
    }
    public void AddControlBase(ControlBase a)
    {
        m_ltControlBase.Add(a);
    }
    public void DelControlBase(ControlBase a)
    {
        // Non-boss fighters trigger Cmd_DelEnemyWave when they belong to a wave, and always a
        // Cmd_BossSpawn with bSpawn and bBoss false carrying their nID.
        if(!a.bIsBoss)
        {
            if(a.bEnemyWave)
            {
                Cmd_DelEnemyWave aDelEnemyWave = new Cmd_DelEnemyWave();
                aDelEnemyWave.nID = a.nID;
                Singleton<CommandManager>.Instance.VTriggerCommand(aDelEnemyWave);
            }

            Cmd_BossSpawn aCmd_BossSpawn = new Cmd_BossSpawn();
            aCmd_BossSpawn.bSpawn = false;
            aCmd_BossSpawn.bBoss = false;
            aCmd_BossSpawn.nID = a.nID;

            Singleton<CommandManager>.Instance.VTriggerCommand(aCmd_BossSpawn);
        }

        m_ltControlBase.Remove(a);
        a.Release();
        Singleton<ResouceLoadManager>.Instance.DestroyObj(a.transform);
    }

    public override void Release()
    {
        if (null != PlayerControlCom)
        {
            PlayerControlCom.Release();
            Singleton<ResouceLoadManager>.Instance.DestroyObj(PlayerControlCom.transform);
        }

        PlayerControlCom = null;

        DelOtherControl();

        DelBullet();
    }
    public void DelOtherControl()
    {
        // Always takes index 0; each DelControlBase call removes that entry, so the loop ends once
        // the list is empty.
        while (m_ltControlBase.Count > 0)
        {
            ControlBase a = m_ltControlBase[0];
            DelControlBase(a);
        }

        m_ltControlBase.Clear();
    }

    public void DelBullet()
    {
        while (m_ltBulletBase.Count > 0)
        {
            BulletBase a = m_ltBulletBase[0];
            a.Release();
            Singleton<ResouceLoadManager>.Instance.DestroyObj(a.transform);
        }

        m_ltBulletBase.Clear();
    }

    private List<ControlBase> ltDel = new List<ControlBase>();

    public List<ControlBase> GetEnemyByDis(Vector2 vPos, float fDistance, ControlBase Self = null)
    {
        List<ControlBase> ltControlBase = new List<ControlBase>();
        foreach (ControlBase a in m_ltControlBase)
        {
            // Inclusive distance test with no camp or death filter; only Self is left out.
            float fDis = Vector2.Distance(a.GetPos(), vPos);
            if (fDis <= fDistance && a != Self)
                ltControlBase.Add(a);
        }

        return ltControlBase;
    }

    public ControlBase GetNearEnemyControlBase(ControlBase SelfControl, float fDistance=float.MaxValue)
    {
        ControlBase aControlBase = null;
        float fMinDis = fDistance;

        foreach (ControlBase a in m_ltControlBase)
        {
            // fDistance acts as the search radius, the strict < keeps the first of equally near
            // enemies, and null is returned when none is closer than fDistance.
            if (!a.bDie&&a.m_eCamp!= SelfControl.m_eCamp)
            {
                float fDis = Vector2.Distance(a.GetPos(), SelfControl.GetPos());

                if (fDis < fMinDis)
                {
                    fMinDis = fDis;
                    aControlBase = a;
                }
            }
        }

        return aControlBase;
    }
    public Vector2 GetAngleByTwoControl(ControlBase from,ControlBase to)
    {
        if (null == from || null == to)
        {
            // With a missing end the fallback direction is Vector2.one; otherwise the result is
            // the unnormalized offset from from to to.
            return Vector2.one;
        }

        return to.GetPos() - from.GetPos();
    }
    public Vector2 GetAngleByNearEnemyControlBase(ControlBase SelfControl,float fDistance,out ControlBase enemy)
    {
        enemy = null;
        ControlBase aControlBase = GetNearEnemyControlBase(SelfControl, fDistance);
        if (null == aControlBase)
        {
            // Vector2.zero with a null enemy means no enemy in range; callers test the enemy
            // rather than the vector.
            return Vector2.zero;
        }
        enemy = aControlBase;
        return aControlBase.GetPos() - SelfControl.GetPos();
    }
}
