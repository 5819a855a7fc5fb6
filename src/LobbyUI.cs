/*
 * Lobby HUD window: after the prefab loads, it wires the dev component's start button to
 * StartGameEvent. StartGameEvent saves the chosen skills and hands control to
 * LobbySceneLogic.StartGame.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

internal class LobbyUI : UILogicBase
{
    LobbyUIDev m_UIDev;
    public LobbySceneLogic m_aSceneLogic;
    public override void Init()
    {
        base.Init();
        m_eLevel = E_UIWindow_Level.E_UIWindow_Level_HUD;
        UI_PATH = "Prefer/UI/LobbyUI";
    }

    public override void InitLoadSucceeObj()
    {
        base.InitLoadSucceeObj();
        m_UIDev = m_UIObj.GetComponent<LobbyUIDev>();
        m_UIDev.StartGameEvent = StartGameEvent;
    }

    public override void OnUIOpen()
    {
        base.OnUIOpen();
        // Does nothing if the prefab's component has not been cached yet.
        m_UIDev?.Init();
    }

    private void StartGameEvent()
    {
        // The saved list is rebuilt with one entry per slot, using 0 for an empty slot; e.g. slots
        // [101, empty, 205] save [101, 0, 205], while selectSkillData keeps the null.
        Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill = new List<int>();
        List<SkillData> selectSkillData = new List<SkillData>();
        for (int i = 0;i< m_UIDev.ltSelectSkill.Count;i++)
        {
            selectSkillData.Add(m_UIDev.ltSelectSkill[i].m_aSkillData);
            if(null != m_UIDev.ltSelectSkill[i].m_aSkillData)
            {
                Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Add(m_UIDev.ltSelectSkill[i].m_aSkillData.nSN);
            }
            else
            {
                Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Add(0);
            }
        }
        
        Singleton<GameData>.Instance.SavePlayerData();
        Singleton<AllSkillData>.Instance.SetSelectPlayerSkill();
        Singleton<AllSkillData>.Instance.SelectPlayerSkill.AddRange(selectSkillData);
        m_aSceneLogic.StartGame();
    }
}
