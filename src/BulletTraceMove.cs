/*
 * Homing mover: each frame it turns toward aEnemy, with the angle measured from PublicConst.Right,
 * and moves forward; aEnemy must be set.
 */
using UnityEngine;

/// <summary>
/// 追踪敌人
/// </summary>
public class BulletTraceMove : BulletBaseMove
{
    void Start()
    {
    }

    private void Update()
    {
        Vector2 vDir = aEnemy.GetPos() - new Vector2(transform.position.x, transform.position.y);
        float fAngle = Vector2.SignedAngle(PublicConst.Right,vDir);
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, fAngle));
        Vector3 v = Vector3.right * fSpeed * PublicConst.fDeltaTime;
        this.transform.Translate(v, Space.Self);
    }
}
