/*
 * Lingering area bullet. On touching an enemy it stops and applies its buffs and one hit, then
 * damages every tracked target once per second until fAllContinueTime runs out. mapControlBase
 * records the buffs added to each target so that OnExit and Release remove exactly those. While
 * bMoveToCenter is set, tracked targets are pulled toward the bullet each frame.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// PL那种持续性子弹
/// </summary>
public class BulletContinue : BulletBase
{
    //是否往中心移动。比如说黑洞这种
    [Header("是否往中心移动。比如说黑洞这种")]
    public bool bMoveToCenter = true;
    //持续时间
    [Header("持续时间")]
    public float fAllContinueTime = 5f;
    //在范围内添加的buff。比如说黑洞要添加眩晕buff
    [Header("在范围内添加的buff。比如说黑洞要添加眩晕buff")]
    public List<BuffDataBase> ltBuffDataBase = new List<BuffDataBase>();
    /// <summary>
    /// Maps each target to the buff instances this bullet added to it.
    /// </summary>
    public Dictionary<ControlBase, List<BaseBuff>> mapControlBase = new Dictionary<ControlBase, List<BaseBuff>>();
    /// <summary>
    /// Starts at 1 so that the first SecondTick fires on the first active frame.
    /// </summary>
    protected float fSecondTime = 1f;
    public float fCurTime = 0f;

    private void Start()
    {
    }

    public override void Init()
    {
        base.Init();
        this.fCurTime = 0f;
    }

    protected override void OnCollisionEnter2D(Collision2D collision)
    {
        // Objects whose tag equals the owner type's name are also ignored.
        if (collision.collider.tag == "Bullet" || collision.collider.tag == "Finish" || collision.collider.tag == m_aOwn.ToString())
        {
            return;
        }

        ControlBase com = collision.transform.GetComponent<ControlBase>();
        if (null == com)
        {
            return;
        }
        if (com.m_eCamp == m_eCamp)
        {
            return;
        }

        // Contact activates the bullet, which also starts the duration timer in Update.
        bActive = true;

        if(null!=m_aBulletBaseMove)
        {//站住 不移动
            m_aBulletBaseMove.bMove = false;
        }
        OnEnter(com);
    }


    protected override void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag == "Bullet" || collision.collider.tag == "Finish" || collision.collider.tag == m_aOwn.ToString())
        {
            return;
        }

        ControlBase com = collision.transform.GetComponent<ControlBase>();
        if (null == com)
        {
            return;
        }
        //判断阵营
        if (com.m_eCamp == m_eCamp)
        {
            return;
        }
        if (this.mapControlBase.ContainsKey(com))
        {
            OnExit(com);
        }
    }

    /// <summary>
    /// 进入子弹判定范围
    /// </summary>
    protected virtual void OnEnter(ControlBase com)
    {
        //添加buff。这里不用传入多个子弹，直接添加多个buff。这个传入1阵营判断就行。
        mapControlBase.Add(com, new List<BaseBuff>());
        // Each listed buff is created fresh for every target; Dictionary.Add above throws if the
        // target is already tracked.
        foreach (var buff in ltBuffDataBase)
        {
            BaseBuff aBaseBuff = new BaseBuff(buff);
            com.AddBuff(aBaseBuff);
            mapControlBase[com].Add(aBaseBuff);
        }

        //判定一次伤害
        if (null != com && !com.bDie)
        {
            this.m_aControl.HurtCharacter(nSkillID, nHurtValue, com);
        }
    }

    /// <summary>
    /// 消失子弹判定范围
    /// </summary>
    protected virtual void OnExit(ControlBase com)
    {
        // Only the buffs recorded for this target are removed, and only while it is alive.
        foreach (var buff in this.mapControlBase[com])
        {
            if (null != com && !com.bDie)
            {
                com.DelBuff(buff);
            }
        }
        this.mapControlBase.Remove(com);
    }

    // Update is called once per frame
    protected void Update()
    {
        if (!bActive)
        {//没有完全绘制结束，不进行处理
            return;
        }
        // Adds frame time and subtracts one second per tick; for example, 1.0 + 0.02 fires a tick
        // and leaves 0.02.
        fSecondTime += PublicConst.fDeltaTime;
        if (fSecondTime >= 1f)
        {
            fSecondTime--;
            SecondTick();
        }
        fCurTime += PublicConst.fDeltaTime;
        // The duration counts only while active; on expiry, DoDestroy runs Release, which strips
        // the buffs.
        if (this.fCurTime >= this.fAllContinueTime)
        {
            DoDestroy();
            return;
        }
        if (bMoveToCenter)
        {
            Vector2 vCenter = new Vector2(transform.position.x, transform.position.y);
            foreach (var com in mapControlBase.Keys)
            {
                Vector2 vDir = vCenter - com.GetPos();
                vDir.Normalize();
                // Every frame, overwrites each target's MoveVector with a unit vector toward the
                // bullet's position.
                com.MoveVector = (1.0f * vDir);
            }
        }
    }

    /// <summary>
    /// 每帧处理
    /// </summary>
    protected virtual void Tick(float fDeltaTime)
    {

    }

    /// <summary>
    /// 每秒处理
    /// </summary>
    protected virtual void SecondTick()
    {
        foreach (var com in mapControlBase.Keys)
        {
            if (null != com && !com.bDie)
            {
                this.m_aControl.HurtCharacter(nSkillID, nHurtValue, com);
            }
        }
    }

    //释放资源
    public override void Release()
    {
        base.Release();
        // Buffs are removed from every tracked target regardless of bDie, then the map is cleared.
        foreach (var com in mapControlBase.Keys)
        {
            foreach (var buff in mapControlBase[com])
            {
                com.DelBuff(buff);
            }
        }
        mapControlBase.Clear();
        // The bullet is deactivated and the tick timer restored, so a reinitialised bullet waits
        // for contact before ticking.
        bActive = false;
        this.fSecondTime = 1f;
    }
}
