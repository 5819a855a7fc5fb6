/*
 * Straight mover that stops once it is fAllDistance from its start point and then activates the
 * bullet.
 */
using UnityEngine;

/// <summary>
/// 指定距离后就停止，典型的就是PB
/// </summary>
public class BulletDistanceMove : BulletBaseMove
{
    //移动距离
    [Header("移动距离")]
    public float fAllDistance = 5f;
    float fCurDis = 0f;

    private void Update()
    {
        if (bMove)
        {
            Vector3 v = Vector3.right * fSpeed * PublicConst.fDeltaTime;
            this.transform.Translate(v, Space.Self);
            if (Vector3.Distance(transform.position, vStartPos) >= fAllDistance)
            {
                this.bMove = false;
                this.m_aBulletBase.bActive = true;
            }
        }
    }

    /// <summary>
    /// Turning movement back on when disabled lets the object move again when it is next enabled.
    /// </summary>
    public void OnDisable()
    {
        this.bMove = true;
        fCurDis = 0f;
    }
}
