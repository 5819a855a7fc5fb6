/*
 * Base for bullet views that holds the spawn position, angle and owning BulletBase. SpawBullet
 * loads a prefab by path, places it, and sets it up as a bullet, a summon or an enemy according to
 * m_eSpawType, copying camp and control references from the owning bullet. Subclasses call it from
 * Init or Update.
 */
using UnityEngine;


public class BulletBaseView : MonoBehaviour
{
    [HideInInspector]
    public Vector3 vStartPos;

    [HideInInspector]
    public float fStartAngle;

    [HideInInspector]
    public BulletBase m_aBulletBase;

    [Header("生产的类型")]
    public T_SpawType m_eSpawType = T_SpawType.E_Bullet;

    public virtual void Init()
    {

    }

    protected GameObject SpawBullet(string strBulletPath, Vector3 vPos, float fAngleZ)
    {
        GameObject aBullet = Singleton<ResouceLoadManager>.Instance.LoadObj(strBulletPath);
        aBullet.transform.position = vPos;
        // Only the bullet branch uses fAngleZ; summons and enemies are set to no rotation, and any
        // other spawn type only gets its position set.
        if (m_eSpawType == T_SpawType.E_Bullet)
        {
            aBullet.transform.rotation = Quaternion.Euler(new Vector3(0, 0, fAngleZ));
            // The new bullet takes the owner's skill, damage, camp and controls, so its hits are
            // credited the same way.
            aBullet.GetComponent<BulletBase>().Init(m_aBulletBase.nSkillID,
                                                    m_aBulletBase.nHurtValue,
                                                    fAngleZ,
                                                    m_aBulletBase.m_eCamp,
                                                    m_aBulletBase.m_aOwn,
                                                    m_aBulletBase.m_aControl,
                                                    m_aBulletBase.m_aEnemyControl);
        }
        else if (m_eSpawType == T_SpawType.E_Summon)
        {
            aBullet.transform.rotation = Quaternion.identity;
            SummonControl aSummonControl = aBullet.GetComponent<SummonControl>();
            aSummonControl.m_aEnemyControl = m_aBulletBase.m_aEnemyControl;
            aSummonControl.m_eCamp = m_aBulletBase.m_eCamp;
            // The summon is registered with PlayerManager before its Init runs.
            Singleton<PlayerManager>.Instance.AddControlBase(aSummonControl);
            aSummonControl.Init();
        }
        else if (m_eSpawType == T_SpawType.E_Enemy)
        {
            aBullet.transform.rotation = Quaternion.identity;
            EnemyControl aEnemyControl = aBullet.GetComponent<EnemyControl>();

            aEnemyControl.m_aEnemyControl = m_aBulletBase.m_aEnemyControl;
            aEnemyControl.m_eCamp = m_aBulletBase.m_eCamp;
            Singleton<PlayerManager>.Instance.AddControlBase(aEnemyControl);

            aEnemyControl.Init();
            // These values are written after Init because EnemyControl.Init replaces m_aPlayerData
            // with a new EnemyData, which would drop anything set earlier; an owner with CurMaxHP
            // 300 gives the spawned enemy 100 HP.
            aEnemyControl.m_aPlayerData.CurHP = m_aBulletBase.m_aControl.m_aPlayerData.CurMaxHP / 3f;
            aEnemyControl.m_aPlayerData.BaseAttack = m_aBulletBase.m_aControl.m_aPlayerData.CurAttack / 3f;

            // A spawn command with bBoss false is triggered for the new enemy's id.
            Cmd_BossSpawn aCmd = new Cmd_BossSpawn();
            aCmd.bSpawn = true;
            aCmd.bBoss = false;
            aCmd.nID = aEnemyControl.nID;
            Singleton<CommandManager>.Instance.VTriggerCommand(aCmd);
        }
        return aBullet;
    }



    internal void Release()
    {
    }
}
