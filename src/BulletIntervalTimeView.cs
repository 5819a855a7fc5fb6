/*
 * Spawns one object as soon as it is initialised and the remaining ones at fixed intervals,
 * placing each at itself, at a random point or at the enemy according to m_eSkillPosType. It can
 * keep itself at the caster's position each frame and aim later spawns at the enemy. A timer can
 * destroy the owning bullet.
 */
using UnityEngine;

[System.Serializable]
public class BulletIntervalTimeData
{
    [Header("生产的物体路径")]
    public string strObjPath;

    [Header("数量")]
    public int nNum;

    [Header("间隔时间")]
    public float fIntervalTime;

    [Header("是依据时间消失还是碰撞消失")]
    public bool bDestoryTime;

    [Header("销毁时间")]
    public float fDestoryTime;
}
public class BulletIntervalTimeView : BulletBaseView
{
    [Header("位置是否跟随释放者")]
    public bool bFollowSelfPos;

    [Header("是否一种朝向目标")]
    public bool bFollowEnemyAngle;

    [Header("位置类型")]
    public T_SkillPosType m_eSkillPosType;

    public int nRandomR;

    private bool bDestoryTime;

    private float fTime;

    int nNum;
    float fIntervalTime;

    [SerializeField]
    public BulletIntervalTimeData m_aBulletBaseViewData;

    public override void Init()
    {
        base.Init();


        Vector3 vEnemyPos = transform.position;
        // The E_Enemy case reads m_aEnemyControl's transform, so it needs an enemy to be set.
        switch (m_eSkillPosType)
        {
            case T_SkillPosType.E_Self:
                vEnemyPos = transform.position;
                break;
            case T_SkillPosType.E_Random:
                vEnemyPos = MyTools.GetRandomPos(transform.position, 0);
                break;
            case T_SkillPosType.E_Enemy:
                vEnemyPos = m_aBulletBase.m_aEnemyControl.transform.position;
                break;
        }

        SpawBullet(m_aBulletBaseViewData.strObjPath, vEnemyPos, fStartAngle);

        bDestoryTime = m_aBulletBaseViewData.bDestoryTime;
        fTime = 0;

        fIntervalTime = 0;
        // nNum counts the spawns still to come; with nNum 4 in the data, one object spawns here
        // and three more spawn in Update.
        nNum = m_aBulletBaseViewData.nNum - 1;
    }

    public void Update()
    {
        if (bFollowSelfPos)
        {
            // Each frame the view moves to the caster's position and then one unit along its own x
            // axis.
            transform.position = m_aBulletBase.m_aControl.transform.position;
            transform.Translate(Vector3.right, Space.Self);
        }

        // This check runs before the interval spawn, so no object spawns on the frame the owner is
        // destroyed.
        if (bDestoryTime)
        {
            fTime += PublicConst.fDeltaTime;
            if (fTime > m_aBulletBaseViewData.fDestoryTime)
            {
                m_aBulletBase.DoDestroy();
                return;
            }
        }

        if (nNum > 0)
        {
            fIntervalTime += PublicConst.fDeltaTime;
            if (fIntervalTime >= m_aBulletBaseViewData.fIntervalTime)
            {
                // Resetting to zero drops any overshoot; with a 0.5 s interval and 0.3 s frames,
                // spawns happen at 0.6 s and 1.2 s.
                fIntervalTime = 0;
                nNum--;

                Vector3 vEnemyPos = transform.position;
                switch (m_eSkillPosType)
                {
                    case T_SkillPosType.E_Self:
                        vEnemyPos = transform.position;
                        break;
                    case T_SkillPosType.E_Random:
                        vEnemyPos = MyTools.GetRandomPos(transform.position, 0);
                        break;
                    case T_SkillPosType.E_Enemy:
                        vEnemyPos = m_aBulletBase.m_aEnemyControl.transform.position;
                        break;
                }
                // The new angle is stored in fStartAngle, so it carries over to every later spawn.
                if (bFollowEnemyAngle)
                {
                    Vector2 vDir = Singleton<PlayerManager>.Instance.GetAngleByTwoControl(m_aBulletBase.m_aControl, m_aBulletBase.m_aEnemyControl);
                    fStartAngle = MyTools.GetAngleByDir(vDir);
                }
                SpawBullet(m_aBulletBaseViewData.strObjPath, vEnemyPos, fStartAngle);
            }
        }

    }

    public void OnDisable()
    {
        bDestoryTime = false;
        fTime = 0;
        nNum = 0;
        fIntervalTime = 0;
    }
}
