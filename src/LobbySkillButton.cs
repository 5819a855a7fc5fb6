/*
 * Skill card in the lobby list: SetData shows the icon, quality frame, name, description, lock
 * overlay and the effect matching the quality. Clicking reveals a use button, whose click hands
 * this card to OnUserButtonEvent. A click on a locked card explains where the skill unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbySkillButton : MonoBehaviour
{
    public System.Action<SkillData> OnButtonEvent;
    public System.Action<LobbySkillButton> OnUserButtonEvent;
    public Image m_aIcon;
    public Image m_aQueIcon;
    public Text m_aName;
    public Text m_aDes;
    public Toggle m_aTggle;
    public GameObject m_aUseButton;
    public List<GameObject> ltEffect;
    public GameObject m_aLock;

    [HideInInspector]
    public SkillData m_aSkillData;
    [HideInInspector]
    public bool bLock;

    public void SetData(SkillData aSkillData,bool _bLock)
    {
        bLock = _bLock;
        m_aLock.SetActive(bLock);
        m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
        m_aQueIcon.sprite = Singleton<UIManager>.Instance.GetSpriteByQuality(aSkillData.m_eQuality);
        m_aName.text = aSkillData.m_strSkillName;
        m_aDes.text = aSkillData.strDescribe;
        m_aSkillData = aSkillData;
        // Only the effect at the quality's enum value is shown; e.g. quality value 2 turns on
        // ltEffect[2] and hides the rest, and a value past the end of the list hides them all.
        for(int i = 0;i<ltEffect.Count;i++)
        {
            if(i== (int)aSkillData.m_eQuality)
            {
                ltEffect[i].SetActive(true);
            }
            else
            {
                ltEffect[i].SetActive(false);
            }
        }
    }

    public void ButtonClick()
    {
        m_aUseButton.SetActive(true);
    }

    public void UseButtonOnClick()
    {
        OnUserButtonEvent?.Invoke(this);
    }

    public void OnTggleCallBack(bool bOn)
    {
    }

    public void LockButtonClick()
    {
        // The message names the level number stored on the skill, then the skill's name and
        // description.
        string strMsg = "起开！该技能在第"+ m_aSkillData.m_nCopeSceneIndex + "关才能解锁！\n【"+ m_aSkillData.m_strSkillName + "】：";
        strMsg += m_aSkillData.strDescribe;
        Singleton<UIManager>.Instance.OpenMessageBox(strMsg);
    }
}
