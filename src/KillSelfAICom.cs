/*
 * Suicide enemy AI. Each Tick moves it toward its target, and its first non-allied collision makes
 * it explode, damaging enemies within fHurtR before it dies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自杀怪的AI
/// </summary>
public class KillSelfAICom : AIComBase
{
    //范围
    public float fHurtR;
    //伤害值
    public int nHurtValue;

    public override void OnStart()
    {
        base.OnStart();
    }

    // Update is called once per frame
    public override void Tick(float fTime)
    {
        base.Tick(fTime);
        //靠近目标
        UpdateMoveToTarget(fTime);

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Bullet" || collision.collider.tag == "Finish")
        {
            return;
        }
        //判断阵营
        ControlBase com = collision.transform.GetComponent<ControlBase>();
        // Contacts without a ControlBase also trigger the explosion; only Bullet, Finish and
        // same-camp contacts are ignored.
        if (null != com && com.m_eCamp == m_OwnControl.m_eCamp)
        {
            return;
        }

        DoDie();
    }

    public override void DoDie()
    {
        List<ControlBase> lt = Singleton<PlayerManager>.Instance.GetEnemyByDis(transform.position, fHurtR, m_OwnControl);
        foreach (var item in lt)
        {
            if (null != item && !item.bDie)
            {
                // Each living target found is hurt with skill ID 0 and nHurtValue.
                m_OwnControl.HurtCharacter(0, nHurtValue, item);
            }
        }
        //播放死亡特效
        m_OwnControl.Die();
    }

    public override void Release()
    {
        base.Release();
    }
}
