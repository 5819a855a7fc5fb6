/*
 * Fills the slider with elapsed time divided by fAllTime, clamped to 0..1; e.g. with fAllTime 1,
 * 0.5 s gives 0.5. OnEnable restarts the count on each show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUIDev : UIDevBase
{
    public Slider m_Slider;
    public Text  m_aTips;
    float fTime = 0;
    public float fAllTime = 1;

    public void Update()
    {
        fTime += Time.deltaTime;
        float t = fTime / fAllTime;
        m_Slider.value = Mathf.Clamp(t,0,1);
    }

    public void OnEnable()
    {
        fTime = 0;
    }

}
