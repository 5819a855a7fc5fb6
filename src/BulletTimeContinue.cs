/*
 * Bullet that lives fAllContinueTime seconds. Hurt damages like BulletBase but does not destroy,
 * so contacts keep dealing damage until the timer calls DoDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// PP那种持续性子弹
/// </summary>
public class BulletTimeContinue : BulletBase
{
    public float fAllContinueTime = 5f;
    protected float fCurTime = 0f;

    protected void Update()
    {
        this.fCurTime += PublicConst.fDeltaTime;
        if (this.fCurTime >= this.fAllContinueTime)
        {
            DoDestroy();
            return;
        }
    }

    public override void Release()
    {
        base.Release();
        // Timer is reset so that a reused bullet gets its full duration.
        this.fCurTime = 0f;
    }

    protected override void Hurt(ControlBase com)
    {
        List<ControlBase> lt = this.GetHurtControlBase(com);
        foreach (var item in lt)
        {
            if (null != item && !item.bDie)
            {
                this.m_aControl.HurtCharacter(nSkillID, nHurtValue, item);
            }
        }
    }
}
