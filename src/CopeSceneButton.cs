/*
 * Level-select button: SetData fills the label and lock overlay and keeps the level's data. A
 * normal click reports the stored index through OnClickEvent. A click on the lock shows a message
 * listing the skills this level unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CopeSceneButton : MonoBehaviour
{
    public System.Action<int> OnClickEvent;
    public int nIndex;
    public Text m_strName;
    public GameObject m_aLock;

    CopeSceneData aCopeSceneData;

    public void OnButtonClick()
    {
        Debug.Log(transform.name);
        OnClickEvent?.Invoke(nIndex);
    }

    public void SetData(int _nIndex, CopeSceneData _aCopeSceneData,bool bLock)
    {
        aCopeSceneData = _aCopeSceneData;
        nIndex = _nIndex;
        m_strName.text = _aCopeSceneData.strName;
        m_aLock.SetActive(bLock);
    }

    public void LockButtonClick()
    {
        string strName = "";
        // Each id is matched by nSN against the loaded player skills, and ids with no match are
        // skipped. Matches are joined with a full-width comma; e.g. ids 3 and 7 give
        // 【name3】，【name7】.
        List<int> ltUnLockSkill = aCopeSceneData.ltUnLockSkill;
        if (ltUnLockSkill != null && ltUnLockSkill.Count > 0)
        {
            for (int i = 0; i < ltUnLockSkill.Count; i++)
            {
                SkillData aSkillData = Singleton<AllSkillData>.Instance.PlayerSkill.Find((b) => { return b.nSN == ltUnLockSkill[i]; });
                if (null != aSkillData)
                {
                    if (!string.IsNullOrEmpty(strName))
                    {
                        strName += "，";
                    }
                    strName += "【" + aSkillData.m_strSkillName + "】";
                }
            }
            strName += "吆~";
        }
        Singleton<UIManager>.Instance.OpenMessageBox("少年郎，饭要一口一口的吃吆~\n通过上一关卡才能解锁本关卡吆~\n通过本关卡可以获得 " + strName);
    }
}
