/*
 * Straight-line mover. BulletBase.Init fills the start position, angle and target. Init places and
 * rotates the object, and while bMove is true each frame moves it along its local right axis.
 */
using UnityEngine;

/// <summary>
/// 常规子弹移动方法
/// </summary>
public class BulletBaseMove : MonoBehaviour
{
    //是否移动
    [HideInInspector]
    public bool bMove = true;
    //移动速度
    [Header("移动速度")]
    public float fSpeed;
    [HideInInspector]
    public Vector3 vStartPos;
    [HideInInspector]
    public float fStartAngle;
    [HideInInspector]
    public ControlBase aEnemy;
    [HideInInspector]
    public BulletBase m_aBulletBase;

    public virtual void Init(BulletBase _aBulletBase)
    {
        m_aBulletBase = _aBulletBase;
        this.transform.position = vStartPos;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, fStartAngle));
    }

    private void Update()
    {
        if (bMove)
        {
            // Each frame moves fSpeed × PublicConst.fDeltaTime, for example 10 × 0.02 = 0.2 units.
            Vector3 v = Vector3.right * fSpeed * PublicConst.fDeltaTime;
            this.transform.Translate(v, Space.Self);
        }
    }

    //释放
    internal virtual void Release()
    {

    }
}
