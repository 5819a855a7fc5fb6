/*
 * Boomerang mover. It flies straight for fHalfTime seconds, then each frame turns toward the
 * caster and keeps flying. Within one unit of the caster it destroys the bullet.
 */
using UnityEngine;
/// <summary>
/// PT那种子弹
/// </summary>
public class BulletPingPongMove : BulletBaseMove
{
    //移动时间的一半
    [Header("移动时间的一半")]
    public float fHalfTime = 2f;
    float fCurTime = 0f;
    bool bGo = true;
    private void Update()
    {
        this.fCurTime += PublicConst.fDeltaTime;
        Vector3 v = Vector3.right * fSpeed * PublicConst.fDeltaTime;
        if(this.fCurTime>fHalfTime)
        {
            // bGo only ever turns false here; OnDisable resets it for the next use.
            this.bGo = false;
        }
        if(!this.bGo)
        {//返回的过程中自动追踪释放技能的那个目标
            if(null != this.m_aBulletBase.m_aControl)
            {
                // The GetAngleByTwoPos result is turned into a z angle and applied, so the
                // Translate below heads for the caster.
                Vector2 vDir = MyTools.GetAngleByTwoPos(this.transform.position, this.m_aBulletBase.m_aControl.transform.position);
                fStartAngle = MyTools.GetAngleByDir(vDir);
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, fStartAngle));
                //小于1米 就返回消失
                if(Vector2.Distance(this.transform.position, this.m_aBulletBase.m_aControl.transform.position)<=1f)
                {
                    this.m_aBulletBase.DoDestroy();
                    return;
                }
            }
            
        }

        this.transform.Translate(v, Space.Self);
    }

    public void OnDisable()
    {
        this.bGo = true;
        fCurTime = 0f;
    }
}
