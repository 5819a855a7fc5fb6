/*
 * Waits for a set time, then spawns one object at its own position and angle and destroys its
 * owning bullet.
 */
using UnityEngine;


[System.Serializable]
public class BulletDelayTimeData
{
    [Header("生产的物体路径")]
    public string strObjPath;

    [Header("延迟时间")]
    public float fDelayTime;

    [Header("是依据时间消失还是碰撞消失")]
    public bool bDestoryTime;

    [Header("销毁时间")]
    public float fDestoryTime;
}
public class BulletDelayView : BulletBaseView
{
    private bool bDestoryTime;

    private float fTime;

    private float fDelayTime;

    [SerializeField]
    public BulletDelayTimeData m_aBulletDelayTimeData;



    public override void Init()
    {
        base.Init();

        bDestoryTime = m_aBulletDelayTimeData.bDestoryTime;
        fTime = 0;
        fDelayTime = 0;
    }

    public void Update()
    {
        // If bDestoryTime is false the timer never runs, so this view spawns nothing and never
        // destroys its owner.
        if (bDestoryTime)
        {
            fTime += PublicConst.fDeltaTime;
            if (fTime > m_aBulletDelayTimeData.fDestoryTime)
            {
                // The spawn happens before DoDestroy so that it uses this view's position and
                // fStartAngle while they are still valid.
                SpawBullet(m_aBulletDelayTimeData.strObjPath, transform.position, fStartAngle);
                m_aBulletBase.DoDestroy();
                return;
            }
        }
    }

    public void OnDisable()
    {
        bDestoryTime = false;
        fTime = 0;
        fDelayTime = 0;
    }
}
