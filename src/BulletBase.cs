/*
 * Runs a bullet from spawn to removal. The parameterised Init registers the bullet with
 * PlayerManager and copies in its skill, damage, angle, camp and controllers. The virtual Init
 * then passes the start angle, position and target to any BulletBaseMove and BulletBaseView on the
 * same object. On a 2D collision the bullet damages the character it hit, bounces off a wall, or
 * damages what GetHurtControlBase finds and is removed. DoDestroy spawns the optional effect,
 * calls Release and hands the object to ResouceLoadManager.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 子弹基类
/// </summary>
public class BulletBase : MonoBehaviour
{
    // 技能ID
    [HideInInspector]
    public int nSkillID;
    // 伤害值
    [HideInInspector]
    public int nHurtValue;
    //出生的角度
    [HideInInspector]
    public float fStartAngle;
    //归属
    [HideInInspector]
    public T_PlayerType m_aOwn;
    /// <summary>
    /// Compared with a hit ControlBase's camp so that allies are ignored; Init overwrites it unless
    /// bUseSelfCamp keeps the inspector value.
    /// </summary>
    [HideInInspector]
    public T_Camp m_eCamp;
    //技能原始控制对象
    [HideInInspector]
    public ControlBase m_aControl;
    //技能指定的攻击目标
    [HideInInspector]
    public ControlBase m_aEnemyControl;
    //子弹移动管理器
    [HideInInspector]
    public BulletBaseMove m_aBulletBaseMove;
    //子弹表现管理器
    [HideInInspector]
    public BulletBaseView m_aBulletBaseView;
    //召唤数据
    [HideInInspector]
    public SummonBase m_aSummonBase;
    //消失的时候特效
    [Header("消失时候的特效路径")]
    public string strDestroyPath;
    //是否生效，一般都是勾选。特殊的需要条件生效就不勾选。比如说黑洞
    [Header("是否生效，一般都是勾选。特殊的需要条件生效就不勾选。比如说黑洞")]
    public bool bActive = true;

    //是否旋转。一般都勾选。特效不用旋转的子弹才勾选
    [Header("是否旋转。一般都勾选。特效不用旋转的子弹才勾选")]
    public bool bUseStartAngle = true;

    //用自己的阵营。一般都不勾选。中立那种召唤怪物才勾选
    [Header("用自己的阵营。一般都不勾选。中立那种召唤怪物才勾选")]
    public bool bUseSelfCamp = false;
    //是否多次伤害
    [Header("是否多次伤害")]
    public bool bMuplitHurt = false;
    //是否已经造成过伤害
    bool m_bHurt;
    /// <summary>
    /// When true, hits on objects tagged Wall turn the bullet instead of ending it, up to
    /// nAllBounceCount times.
    /// </summary>
    public bool bBounce = false;
    /// <summary>
    /// With 2, the first two wall hits bounce and the third ends the bullet.
    /// </summary>
    public int nAllBounceCount = 2;
    //已反弹次数
    protected int nBounceCount;
    //伤害范围 是0的话 只伤害碰到的那个目标。大于0 伤害该范围内的所有目标
    public float fHurtR = 0;
    //初始化
    public void Init(int _nSkillID, int _nHurtValue, float _fStartAngle, T_Camp _eCamp, T_PlayerType _aOwn, ControlBase _aControl, ControlBase _aEnemyControl)
    {
        Singleton<PlayerManager>.Instance.AddBullet(this);

        nSkillID = _nSkillID;
        nHurtValue = _nHurtValue;
        fStartAngle = _fStartAngle;
        // Only the transform is reset; the angle is still stored and passed on to the helpers.
        if (!bUseStartAngle)
        {
            this.transform.rotation = Quaternion.identity;
        }
        m_aOwn = _aOwn;

        if (!this.bUseSelfCamp)
        {
            this.m_eCamp = _eCamp;
        }
        m_aControl = _aControl;
        
        m_aEnemyControl = _aEnemyControl;
        // Called last so the helpers see the stored angle, target and current position.
        Init();
    }

    private void Start()
    {
    }
    

    private void OnEnable()
    {
        nBounceCount = 0;
    }

    //子类处理初始化的
    public virtual void Init()
    {
        // Cleared so that a reinitialised bullet can deal damage again.
        m_bHurt = false;
        m_aBulletBaseMove = GetComponent<BulletBaseMove>();
        if (null != m_aBulletBaseMove)
        {
            m_aBulletBaseMove.fStartAngle = fStartAngle;
            m_aBulletBaseMove.vStartPos = this.transform.position;
            m_aBulletBaseMove.aEnemy = m_aEnemyControl;
            m_aBulletBaseMove.Init(this);
        }
        m_aBulletBaseView = GetComponent<BulletBaseView>();
        if (null != m_aBulletBaseView)
        {
            m_aBulletBaseView.m_aBulletBase = this;
            m_aBulletBaseView.fStartAngle = fStartAngle;
            m_aBulletBaseView.vStartPos = this.transform.position;
            m_aBulletBaseView.Init();
        }
        m_aSummonBase = GetComponent<SummonBase>();
    }

    //触发碰撞器检测
    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // Single-hit bullets ignore every contact after their first character hit.
        if (!bMuplitHurt && m_bHurt)
        {
            return;
        }

        if (collision.collider.tag == "Bullet" || collision.collider.tag == "Finish")
        {
            return;
        }

        ControlBase com = collision.transform.GetComponent<ControlBase>();
        //判断阵营
        if (null != com && com.m_eCamp == m_eCamp)
        {
            return;
        }

        if (collision.collider.tag == "Player" || collision.collider.tag == "Enemy" || collision.collider.tag == "Summon")
        {
            m_bHurt = true;
            Hurt(com);
        }
        else
        {
            // Any other contact bounces if BounceFun allows; otherwise Hurt(null) damages by
            // fHurtR and ends the bullet.
            if (!this.BounceFun(collision.contacts[0], collision.collider.tag))
            {
                Hurt(null);
            }
        }
    }

    protected virtual void OnCollisionExit2D(Collision2D collision)
    {

    }

    //销毁子弹
    public void DoDestroy()
    {
        if (!string.IsNullOrEmpty(strDestroyPath))
        {
            GameObject go = Singleton<ResouceLoadManager>.Instance.LoadObj(strDestroyPath);
            go.transform.position = transform.position;
        }

        // Release runs before DestroyObj, so PlayerManager drops the bullet and the helpers are
        // released first.
        Release();
        Singleton<ResouceLoadManager>.Instance.DestroyObj(transform);
    }

    //释放资源
    public virtual void Release()
    {
        Singleton<PlayerManager>.Instance.DelBullet(this);
        nBounceCount = 0;
        if (null != m_aBulletBaseMove)
        {
            m_aBulletBaseMove.Release();
        }
        if (null != m_aBulletBaseView)
        {
            m_aBulletBaseView.Release();
        }
    }

    /// <summary>
    /// 反弹处理
    /// </summary>
    protected bool BounceFun(ContactPoint2D contactPoint, string _collidertag)
    {
        if (_collidertag == "Wall")
        {
            if (bBounce)
            {
                if (nBounceCount < nAllBounceCount)
                {
                    //反弹处理
                    Vector3 inDir = Vector3.Reflect(transform.TransformDirection(Vector3.right), contactPoint.normal);

                    transform.rotation = Quaternion.FromToRotation(Vector3.right, inDir);
                    nBounceCount++;
                    return true;
                }
            }
        }

        // Returns false for non-wall tags, when bouncing is off, or once the limit is reached, so
        // the caller ends the bullet.
        return false;
    }

    //获取受到伤害的对象列表
    protected List<ControlBase> GetHurtControlBase(ControlBase com)
    {
        List<ControlBase> lt = new List<ControlBase>();
        //伤害范围为0 那么不用范围检测
        if (fHurtR == 0f && null != com)
        {
            lt.Add(com);
            return lt;
        }

        lt = Singleton<PlayerManager>.Instance.GetEnemyByDis(transform.position, fHurtR);

        return lt;
    }

    //子弹伤害方式
    protected virtual void Hurt(ControlBase com)
    {
        List<ControlBase> lt = this.GetHurtControlBase(com);
        foreach (var item in lt)
        {
            // Null or dead entries are skipped; the caster's HurtCharacter receives this bullet's
            // skill ID and damage value.
            if (null != item && !item.bDie)
            {
                this.m_aControl.HurtCharacter(nSkillID, nHurtValue, item);
            }
        }
        // Every hit, area hits included, ends the bullet; BulletTimeContinue overrides this to
        // stay alive.
        DoDestroy();
    }
}
