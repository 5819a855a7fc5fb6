/*
 * 受击变红：Show 时精灵变红，在 fAllTime 秒内渐变回白色。
 */
using UnityEngine;

public class ShowHurtRed : MonoBehaviour
{
    public SpriteRenderer m_aSpriteRenderer;
    public float fAllTime = 0.2f;
    private float fTime;

    public void Show()
    {
        if (null == m_aSpriteRenderer)
        {
            m_aSpriteRenderer = GetComponent<SpriteRenderer>();
        }
        fTime = fAllTime;
        SetRed(1);
    }

    void Update()
    {
        if (fTime <= 0)
        {
            return;
        }
        fTime -= Time.deltaTime;
        SetRed(Mathf.Max(fTime, 0) / fAllTime);
    }

    // fRed 为1时纯红，为0时白色
    private void SetRed(float fRed)
    {
        if (null != m_aSpriteRenderer)
        {
            m_aSpriteRenderer.color = new Color(1, 1 - fRed, 1 - fRed, m_aSpriteRenderer.color.a);
        }
    }
}
