/*
 * Red flash on hit. Show turns the sprite red, and it fades back to white over fAllTime seconds.
 */
using UnityEngine;

public class ShowHurtRed : MonoBehaviour
{
    public SpriteRenderer m_aSpriteRenderer;
    public float fAllTime = 0.2f;
    private float fTime;

    public void Show()
    {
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
        m_aSpriteRenderer.color = new Color(1, 1 - fRed, 1 - fRed, m_aSpriteRenderer.color.a);
    }
}
