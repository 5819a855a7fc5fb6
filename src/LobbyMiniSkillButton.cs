/*
 * Small skill slot in the lobby: SetData shows a skill's icon and stores the skill. A click passes
 * that skill and this button to OnButtonEvent, and PlayeShake starts or stops the parent's tween.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LobbyMiniSkillButton : MonoBehaviour
{
    public System.Action<SkillData, LobbyMiniSkillButton> OnButtonEvent;
    public Image m_aIcon;
    [HideInInspector]
    public SkillData m_aSkillData;
    
    TweenPlayer m_aTweenPlayer;

    public void Start()
    {
        // PlayeShake uses this cached tween, so it can only work after Start has run.
        m_aTweenPlayer = transform.parent.GetComponent<TweenPlayer>();
    }

    public void SetData(SkillData aSkillData)
    {
        m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
        m_aSkillData = aSkillData;
        m_aIcon.gameObject.SetActive(true);
    }

    public void ButtonClick()
    {
        OnButtonEvent?.Invoke(m_aSkillData, this);
    }

    public void PlayeShake(bool bShake)
    {
        if(bShake)
        {
            m_aTweenPlayer.Play();
        }
        else
        {
            m_aTweenPlayer.Stop();
        }
    }
}
