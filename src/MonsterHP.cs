/*
 * Floating monster health bar. Show places the bar 2 world units above the given point in canvas
 * space and sets its fill to current over max HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterHP : MonoBehaviour
{
   public int nID;
   private Slider m_aHP;
   private RectTransform aRectTransform;

    void Awake()
    {
        aRectTransform = GetComponent<RectTransform>();
        m_aHP = GetComponent<Slider>();
    }

    public void Show(Vector3 vPos,float fCurHP,float fMaxHP)
    {
        // Raises the bar by 2 units on Y so that it sits above the monster.
        vPos += new Vector3(0, 2, 0);
        aRectTransform.anchoredPosition = Singleton<UIManager>.Instance.WorldToLocalPointInRectangle(vPos);
        m_aHP.value = fCurHP / fMaxHP;
    }
}
