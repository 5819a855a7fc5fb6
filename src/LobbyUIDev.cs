/*
 * Drives the lobby's two-step start flow: first the player arranges skills into slots, then picks
 * a stage to launch. Init rebuilds the skill buttons from the saved data and shows the skill page;
 * the start button's first press swaps to the stage page, where clicking a stage fills the shared
 * PublicConst stage fields and raises StartGameEvent. Picking a skill button opens a placement
 * mode that keeps it in m_aCurSelectSkill; clicking a slot then swaps it in and writes the slot
 * list to the save data. A tip line is refreshed on a timer in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LobbyUIDev : UIDevBase
{
    public System.Action StartGameEvent;

    public Text m_aMessage;
    //--------------------------------
    public GameObject m_aSkillContent;
    public GameObject m_aSkillList;
    public GameObject m_aCopeSceneContent;
    public GameObject m_aCopeSceneList;
    public GameObject m_aStartButton;

    public List<LobbySkillButton> ltToggle = new List<LobbySkillButton>();
    public List<CopeSceneButton> ltCopeSceneButton = new List<CopeSceneButton>();


    private string strPath = "Prefer/UI/SkillButton";
    private string strCopeScenePath = "Prefer/UI/CopeButton";



    public float fAllTipsTime = 2;
    public ToggleGroup m_aToggleGroup;
    public LobbySkillButton m_aCurSkill;
    public Text m_TopName;
    public Text m_Tips;
    /// <summary>
    /// 0 while the skill page is shown, 1 after the start button has opened the stage page; Init
    /// sets it back to 0.
    /// </summary>
    private int nStep;

    private int m_nCurCopeSceneSN = 0;      //当前关卡SN
    private int m_nCurCopeSceneIndex = 0;   //当前关卡索引

    public List<LobbyMiniSkillButton> ltSelectSkill = new List<LobbyMiniSkillButton>();

    public GameObject m_aBG;
    /// <summary>
    /// Skill button picked for placing into a slot; null means no placement is in progress, and
    /// slot clicks are then ignored.
    /// </summary>
    private LobbySkillButton m_aCurSelectSkill;



    private float fTipsTime;
    public GameObject m_aLeftDownTweenPlayer;

    /// <summary>
    /// 重置界面
    /// </summary>
    internal void Init()
    {
        nStep = 0;
        m_aCopeSceneList.SetActive(false);
        m_aSkillList.SetActive(true);
        m_aStartButton.SetActive(true);
     
        InitToggle();

        ChangeTips();

        m_TopName.text = "选择技能，即将开始游戏";
    }

    public void Start()
    {
        foreach (var item in ltSelectSkill)
        {
            // Every slot reports its clicks to the same handler, which also receives the slot
            // itself.
            item.OnButtonEvent = OnMiniSkillButtonClick;
        }
    }
    // Update is called once per frame
    public void Update()
    {
        // Accumulates frame time and swaps the tip once it passes fAllTipsTime, which is every 2
        // seconds at the default.
        fTipsTime += Time.deltaTime;
        if (fTipsTime > fAllTipsTime)
        {
            fTipsTime = 0;
            ChangeTips();
        }
    }

    private void ChangeTips()
    {
        m_Tips.text = Singleton<AllSkillData>.Instance.GetTips();
    }

    private void OnMiniSkillButtonClick(SkillData obj, LobbyMiniSkillButton aLobbyMiniSkillButton)
    {
        if (null != m_aCurSelectSkill)
        {
            // Swaps contents: the slot takes the picked skill, and the skill the slot held, if
            // any, moves onto the picked button, which is then re-sorted into place.
            var aSkillData = aLobbyMiniSkillButton.m_aSkillData;
            aLobbyMiniSkillButton.SetData(m_aCurSelectSkill.m_aSkillData);
            if (null != aSkillData)
            {
                m_aCurSelectSkill.SetData(aSkillData, false) ;
                SortltToggle();
            }
            else
            {
                // An empty slot has nothing to hand back, so the picked button leaves the list and
                // is destroyed.
                ltToggle.Remove(m_aCurSelectSkill);
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSelectSkill.transform);
            }


            OnCancelButton();

            // Rebuilds the saved slot list in slot order, writing 0 for an empty slot, so
            // InitToggle can later restore each slot by position.
            Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill = new List<int>();
            var ltMiniSkill = new List<SkillData>();
            for (int i = 0; i < ltSelectSkill.Count; i++)
            {
                ltMiniSkill.Add(ltSelectSkill[i].m_aSkillData);
                if (null != ltSelectSkill[i].m_aSkillData)
                {
                    Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Add(ltSelectSkill[i].m_aSkillData.nSN);
                }
                else
                {
                    Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Add(0);
                }
            }

            Singleton<GameData>.Instance.SavePlayerData();

        }
    }

    public void OnCancelButton()
    {
        m_aCurSelectSkill = null;
        m_aBG.SetActive(false);
        m_aCurSkill.gameObject.SetActive(false);
        foreach(var aMiniSkillButton in ltSelectSkill)
        {
            aMiniSkillButton.PlayeShake(false);
        }

        // Plays the side panel's tween backward, undoing the one OnUserButtonEvent starts.
        TweenPlayer.PlayTweenBack(m_aLeftDownTweenPlayer);
    }




    public void OnButtonClick()
    {
        if (0 == nStep)
        {
            nStep++;
            ShowCopeScene();
        }
        else
        {
            // Second press: picks the stage whose nSN equals m_nCurCopeSceneSN, then raises
            // StartGameEvent.
            PublicConst.m_aCurCopeScene = Singleton<AllSkillData>.Instance.ltCopeSceneData.Find((a) => a.nSN == m_nCurCopeSceneSN) ;
            StartGameEvent?.Invoke();
        }
    }


    private void ShowCopeScene()
    {

        m_TopName.text = "选择关卡，立刻开始游戏";
        m_aCopeSceneList.SetActive(true);
        m_aSkillList.SetActive(false);
        m_aStartButton.SetActive(false);
        //--------------------------------
        foreach (var item in ltCopeSceneButton)
        {
            Singleton<ResouceLoadManager>.Instance.DestroyObj(item.transform);
        }
        // Old stage buttons are destroyed before the list is rebuilt, so repeated calls do not
        // pile up buttons.
        ltCopeSceneButton.Clear();

        for (int i = 0; i < Singleton<AllSkillData>.Instance.ltCopeSceneData.Count; i++)
        {

            var aCopeSceneObj = Singleton<ResouceLoadManager>.Instance.LoadObj(strCopeScenePath);
            var aCopeSceneButton = aCopeSceneObj.GetComponent<CopeSceneButton>();
            aCopeSceneObj.transform.SetParent(m_aCopeSceneContent.transform, false);
            bool bLock = false;
            // A stage is locked when its index is past the saved nOpenCopeScene; with
            // nOpenCopeScene 2, stages 0 to 2 are open and 3 onward are locked.
            if (i > Singleton<GameData>.Instance.m_aSaveData.nOpenCopeScene)
            {
                bLock = true;
            }
            aCopeSceneButton.SetData(i, Singleton<AllSkillData>.Instance.ltCopeSceneData[i], bLock);
            if (i == 0)
            {
                m_nCurCopeSceneIndex = i;
            }
            aCopeSceneButton.OnClickEvent = OnCopeSceneButtonClick;

            ltCopeSceneButton.Add(aCopeSceneButton);
        }
    }

    private void OnCopeSceneButtonClick(int nIndex)
    {
        // Clicking a stage starts at once; the stage data and its index are stored in PublicConst
        // before StartGameEvent is raised.
        m_nCurCopeSceneIndex = nIndex;
        PublicConst.m_aCurCopeScene = Singleton<AllSkillData>.Instance.ltCopeSceneData[nIndex];
        PublicConst.m_nCurCopeSceneIndex = nIndex;

        StartGameEvent?.Invoke();
    }

    /// <summary>
    /// 初始化技能图标
    /// </summary>
    public void InitToggle()
    {
        foreach (var item in ltToggle)
        {
            Singleton<ResouceLoadManager>.Instance.DestroyObj(item.transform);
        }
        ltToggle.Clear();



        // Starts at index 1, so PlayerSkill[0] never gets a button; skills already in a saved slot
        // are also left out, because they appear in the slots instead.
        for (int i = 1; i < Singleton<AllSkillData>.Instance.PlayerSkill.Count; i++)
        {
            if (!Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Contains(Singleton<AllSkillData>.Instance.PlayerSkill[i].nSN) )
            {
                var aSkillButtonObj = Singleton<ResouceLoadManager>.Instance.LoadObj(strPath);
                var aLobbySkillButton = aSkillButtonObj.GetComponent<LobbySkillButton>();
                // A skill is shown locked unless its nSN is in the saved unlock list.
                var bLock = !Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkill.Contains(Singleton<AllSkillData>.Instance.PlayerSkill[i].nSN);
                aSkillButtonObj.transform.SetParent(m_aSkillContent.transform, false);
                aLobbySkillButton.SetData(Singleton<AllSkillData>.Instance.PlayerSkill[i], bLock);
                aLobbySkillButton.m_aTggle.group = m_aToggleGroup;
                aLobbySkillButton.OnUserButtonEvent = OnUserButtonEvent;

                ltToggle.Add(aLobbySkillButton);
            }

  
        }
        SortltToggle();




        // Restores each slot from the saved nSN at the same position; 0 marks an empty slot and
        // leaves that slot's button as it is. Position i addresses ltSelectSkill[i], so the saved
        // list must not be longer than the slot list.
        for (int i = 0; i < Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill.Count; i++)
        {
            var nSN = Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill[i];
            if (0 != nSN)
            {
                var aSkillData= Singleton<AllSkillData>.Instance.PlayerSkill.Find((b)=>b.nSN == nSN);
                ltSelectSkill[i].SetData(aSkillData);
            }
        }
    }

    private void SortltToggle()
    {
        {
            // Orders unlocked buttons before locked ones, then by ascending m_eQuality, then by
            // ascending nSN; two unlocked skills of equal quality with nSN 5 and 3 end up with 3
            // first.
            ltToggle.Sort((a, b) =>
            {
                if (a.bLock && !b.bLock)
                {
                    return 1;
                }
                else if (!a.bLock && b.bLock)
                {
                    return -1;
                }

                if (a.m_aSkillData.m_eQuality <= b.m_aSkillData.m_eQuality)
                {
                    if (a.m_aSkillData.m_eQuality == b.m_aSkillData.m_eQuality)
                    {
                        if (a.m_aSkillData.nSN < b.m_aSkillData.nSN)
                        {
                            return -1;
                        }

                        return a.m_aSkillData.nSN == b.m_aSkillData.nSN ? 0 : 1;
                    }

                    return -1;
                }
                else
                {
                    return 1;
                }
            });

            for (int i = 0; i < ltToggle.Count; i++)
            {
                // Moves each button object to its sorted position so the layout shows the new
                // order.
                ltToggle[i].transform.SetSiblingIndex(i);
            }
        }
    }

    private void OnUserButtonEvent(LobbySkillButton obj)
    {
        // Enters placement mode: shows the backdrop and a preview of the picked skill, shakes
        // every slot and plays the side panel's tween.
        m_aBG.SetActive(true);
        m_aCurSelectSkill = obj;
        m_aCurSkill.SetData(m_aCurSelectSkill.m_aSkillData, false);
        m_aCurSkill.gameObject.SetActive(true);
        foreach (var aMiniSkillButton in ltSelectSkill)
        {
            aMiniSkillButton.PlayeShake(true);
        }

        TweenPlayer.PlayTween(m_aLeftDownTweenPlayer);
    }



    int nGMCount;
    public void OnButtonGM()
    {
        // Each press counts; from the tenth press on, every press adds every PlayerSkill after
        // index 0 to the unlock list, saves and shows a message, because the count is never reset
        // here.
        nGMCount++;
        if (nGMCount >= 10)
        {
            for (int i = 1; i < Singleton<AllSkillData>.Instance.PlayerSkill.Count; i++)
            {
                var aSkillData = Singleton<AllSkillData>.Instance.PlayerSkill[i];
                if (!Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkill.Contains(aSkillData.nSN))
                {
                    Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkill.Add(aSkillData.nSN);
                }
            }
            Singleton<GameData>.Instance.SavePlayerData();
            Singleton<UIManager>.Instance.OpenMessageBox("解锁所有技能",null);
        }
    }
}
