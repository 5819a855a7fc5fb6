/*
 * Loading screen window: Init sets its window level and prefab path, the loaded prefab's
 * LoadingUIDev is cached, and each open shows a tip taken from AllSkillData.
 */
using UnityEngine;
using UnityEngine.UI;

class LoadingUI : UILogicBase
{
    LoadingUIDev m_UIDev;
    public string Tips;
    public override void Init()
    {
        base.Init();
        m_eLevel = E_UIWindow_Level.E_UIWindow_Level_Loading;
        UI_PATH = "Prefer/UI/Loading";
    }

    public override void InitLoadSucceeObj()
    {
        base.InitLoadSucceeObj();
        m_UIDev = m_UIObj.GetComponent<LoadingUIDev>();
    }

    public override void OnUIOpen()
    {
        base.OnUIOpen();
        m_UIDev.m_aTips.text = Singleton<AllSkillData>.Instance.GetTips();
    }
}
