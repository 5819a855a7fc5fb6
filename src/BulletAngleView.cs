/*
 * Spawns a fan of objects around fStartAngle when initialised and can destroy its owning bullet
 * after a set time.
 */
using UnityEngine;


[System.Serializable]
public class BulletAngleViewData
{
    [Header("生产的物体路径")]
    public string strObjPath;

    [Header("数量")]
    public int nNum;

    [Header("角度")]
    public int nAngle;

    [Header("是依据时间消失还是碰撞消失")]
    public bool bDestoryTime;

    [Header("销毁时间")]
    public float fDestoryTime;
}
public class BulletAngleView : BulletBaseView
{

    private bool bDestoryTime;

    private float fTime;

    [SerializeField]
    public BulletAngleViewData m_aBulletBaseViewData;

    public override void Init()
    {
        base.Init();

        // The step is twice nAngle divided by nNum; with nAngle 30 and nNum 3 the step is 20,
        // giving offsets of -30, -10 and +10 degrees from fStartAngle.
        float fAngleStep = (float)m_aBulletBaseViewData.nAngle / m_aBulletBaseViewData.nNum;
        fAngleStep *= 2;
        // With nNum 0 the loop runs zero times and nothing is spawned.
        for (int i = 0; i < m_aBulletBaseViewData.nNum; i++)
        {
            float fOffsetAngle = fStartAngle + i * fAngleStep - m_aBulletBaseViewData.nAngle;
            GameObject aChild = SpawBullet(m_aBulletBaseViewData.strObjPath, transform.position, fOffsetAngle);
            // Moves each spawned object one unit along its own rotated x axis, so the fan starts
            // away from the centre.
            aChild.transform.Translate(Vector3.right, Space.Self);
        }


        bDestoryTime = m_aBulletBaseViewData.bDestoryTime;
        fTime = 0;
    }

    public void Update()
    {
        if (bDestoryTime)
        {
            fTime += PublicConst.fDeltaTime;
            // The strict comparison means the owner is destroyed on the first frame after
            // fDestoryTime has passed.
            if (fTime > m_aBulletBaseViewData.fDestoryTime)
            {
                m_aBulletBase.DoDestroy();
                return;
            }
        }
    }

    public void OnDisable()
    {
        bDestoryTime = false;
        fTime = 0;
    }

}
