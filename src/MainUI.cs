/*
 * Runs the in-game HUD. Init sets its window level and prefab path, and InitLoadSucceeObj wires
 * the loaded MainUIDev's joystick, restart and buff callbacks to the player and scene logic.
 * Handlers registered with CommandManager react to cooldown, death, victory, damage, next-scene
 * and spawn commands. Each frame Tick copies the player's, the boss's and every tracked monster's
 * current values into the view. AddListener and RemoveListener must name the same handler and
 * command pairs, or a handler stays registered after removal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : UILogicBase
{
    /// <summary>
    /// View component; it stays null until InitLoadSucceeObj runs, which is why several handlers
    /// and Tick check it first.
    /// </summary>
    MainUIDev m_UIDev;
    internal MainGameSceneLogic m_aSceneLogic;

    /// <summary>
    /// Monsters whose HP bars are shown; Tick refreshes each one and RemoveAllMonsterHP deletes
    /// their bars.
    /// </summary>
    private List<ControlBase> ltMonsterHP = new List<ControlBase>();
    public override void Init()
    {
        base.Init();

        m_eLevel = E_UIWindow_Level.E_UIWindow_Level_HUD;
        UI_PATH = "Prefer/UI/MainUI";
    }


    public override void InitLoadSucceeObj()
    {
        base.InitLoadSucceeObj();
        m_UIDev = m_UIObj.GetComponent<MainUIDev>();
        m_UIDev.MoveJoystick = MoveJoystick;
        m_UIDev.SkillJoystick = SkillJoystick;
        m_UIDev.OnRestCallEvent = OnRestCallEvent;
        m_UIDev.OnSelectBuffCallEvent = OnSelectBuffCallEvent;
    }

    private void OnSelectBuffCallEvent(BuffDataBase obj)
    {
        // A chosen buff is wrapped, given to the player, and only then does the next scene load.
        BaseBuff aBaseBuff = new BaseBuff(obj);
        Singleton<PlayerManager>.Instance.PlayerControlCom.AddBuff(aBaseBuff);
        m_aSceneLogic.GotoNextScene();
    }

    private void OnRestCallEvent()
    {
        m_aSceneLogic.ReturnToLobby();
    }

    protected override void AddListener()
    {
        base.AddListener();
        Singleton<CommandManager>.Instance.VAddListener(HandleStartCD, CommandType.CmdType_StartCD);
        Singleton<CommandManager>.Instance.VAddListener(HandlePlayerDie, CommandType.CmdType_PlayerDie);
        Singleton<CommandManager>.Instance.VAddListener(HandlePlayerVictory, CommandType.CmdType_PlayerVictory);
        Singleton<CommandManager>.Instance.VAddListener(HandleShowHurtValue, CommandType.CmdType_ShowHurtValue);
        Singleton<CommandManager>.Instance.VAddListener(HandleShowGoToNextScene, CommandType.CmdType_ShowGoToNextScene);
        Singleton<CommandManager>.Instance.VAddListener(HandleBossSpawn, CommandType.CmdType_BossSpawn);
    }

    protected override void RemoveListener()
    {
        base.RemoveListener();
        Singleton<CommandManager>.Instance.VRemoveListener(HandleStartCD, CommandType.CmdType_StartCD);
        Singleton<CommandManager>.Instance.VRemoveListener(HandlePlayerDie, CommandType.CmdType_PlayerDie);
        Singleton<CommandManager>.Instance.VRemoveListener(HandlePlayerVictory, CommandType.CmdType_PlayerVictory);
        Singleton<CommandManager>.Instance.VRemoveListener(HandleShowHurtValue, CommandType.CmdType_ShowHurtValue);
        Singleton<CommandManager>.Instance.VRemoveListener(HandleShowGoToNextScene, CommandType.CmdType_ShowGoToNextScene);
        Singleton<CommandManager>.Instance.VRemoveListener(HandleBossSpawn, CommandType.CmdType_BossSpawn);
    }

    private void HandleBossSpawn(IEngineCommandData cmd)
    {
        var aCmd_BossSpawn = cmd as Cmd_BossSpawn;
        // bBoss selects the single boss bar, filled from BossControl on spawn and hidden on
        // despawn; other spawns get a bar keyed by the monster's nID.
        if (aCmd_BossSpawn.bBoss)
        {
            if (aCmd_BossSpawn.bSpawn)
            {
                var aBossData = Singleton<PlayerManager>.Instance.BossControl.m_aPlayerData;
                m_UIDev.InitEnemyData(aBossData.CurMaxHP, aBossData.CurHP, aBossData.CurMaxMP, aBossData.CurMP);
            }
            m_UIDev.ShowBossHP(aCmd_BossSpawn.bSpawn);

        }
        else
        {
            var pControlBase = Singleton<PlayerManager>.Instance.GetControlBaseByID(aCmd_BossSpawn.nID);

            if (aCmd_BossSpawn.bSpawn)
            {

                // A monster that cannot be found by ID gets no bar and is not tracked.
                if (null != pControlBase)
                {
                    m_UIDev.ShowMonsterHP(pControlBase.nID, pControlBase.GetPos(), pControlBase.m_aPlayerData.CurHP, pControlBase.m_aPlayerData.CurMaxHP);
                    ltMonsterHP.Add(pControlBase);
                }
            }
            else
            {
                // The bar is deleted by ID even when the monster can no longer be found, but only
                // a found monster is removed from tracking.
                m_UIDev.DelMonsterHP(aCmd_BossSpawn.nID);

                if (null != pControlBase)
                {
                    ltMonsterHP.Remove(pControlBase);
                }
            }
        }

        
    }

    private void RemoveAllMonsterHP()
    {
        foreach(var  m in ltMonsterHP)
        {
            m_UIDev.DelMonsterHP(m.nID);
        }
        ltMonsterHP.Clear();
    }

    private void HandleShowGoToNextScene(IEngineCommandData cmd)
    {
        var aCmd_ShowGoToNextScene = cmd as Cmd_ShowGoToNextScene;
        m_UIDev.ShowSelectBuff(aCmd_ShowGoToNextScene.ltBuffDataBase, aCmd_ShowGoToNextScene.nIndex);
        // The layer shown is one above the zero-based index, so index 0 shows 1; monster bars are
        // cleared as the buff choice opens.
        m_UIDev.SetLayer(aCmd_ShowGoToNextScene.nIndex + 1);
        RemoveAllMonsterHP();
    }

    private void HandleShowHurtValue(IEngineCommandData cmd)
    {
        var aCmd_ShowHurtValue = cmd as Cmd_ShowHurtValue;
        // Ignored while the view is not loaded.
        m_UIDev?.ShowHurtValue(aCmd_ShowHurtValue.vPos, aCmd_ShowHurtValue.fValue,aCmd_ShowHurtValue.strDes, (int)aCmd_ShowHurtValue.nType);
    }

    private void HandlePlayerVictory(IEngineCommandData cmd)
    {
        if (null != m_UIDev)
        {
            m_UIDev.ShowPlayerVictory();
            RemoveAllMonsterHP();
        }
    }

    private void HandlePlayerDie(IEngineCommandData cmd)
    {
        if (null != m_UIDev)
        {
            m_UIDev.ShowPlayerDie();
        }
    }

    private void HandleStartCD(IEngineCommandData cmd)
    {
        var aCmd_StartCD = cmd as Cmd_StartCD;
        m_UIDev?.StartCD(aCmd_StartCD.nSkillID, aCmd_StartCD.fCD);
    }
    /// <summary>
    /// bEnd marks the end of a drag; until then the current direction is forwarded on each call.
    /// </summary>
    private void MoveJoystick(Vector2 vDir, bool bEnd)
    {
        if(bEnd)
        {
            Singleton<PlayerManager>.Instance.PlayerControlCom.OnJoystickMoveEnd();
        }
        else
        {
            Singleton<PlayerManager>.Instance.PlayerControlCom.OnJoystickMove(vDir);
        }
    }

    /// <summary>
    /// On release the last direction and skill ID are passed along with the end call.
    /// </summary>
    private void SkillJoystick(Vector2 vDir, int nSkillID,bool bEnd)
    {
        if (bEnd)
        {
            Singleton<PlayerManager>.Instance.PlayerControlCom.OnSkillJoystickMoveEnd(vDir, nSkillID);
        }
        else
        {
            Singleton<PlayerManager>.Instance.PlayerControlCom.OnSkillJoystickMove(vDir, nSkillID);
        }

    }

    public override void OnUIOpen()
    {
        base.OnUIOpen();

        // Fills the bars and skill buttons from the player's current values once, on open; Tick
        // keeps the values updated afterwards.
        BaseData aBaseData = Singleton<PlayerManager>.Instance.PlayerControlCom.m_aPlayerData;
        m_UIDev.InitPlayerData(aBaseData.CurMaxHP, aBaseData.CurHP, aBaseData.CurMaxMP, aBaseData.CurMP);

        m_UIDev.InitSkillButton(Singleton<PlayerManager>.Instance.PlayerControlCom.m_ltSkill);
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        if (null != m_UIDev && null != Singleton<PlayerManager>.Instance.PlayerControlCom)
        {
            BaseData aBaseData = Singleton<PlayerManager>.Instance.PlayerControlCom.m_aPlayerData;
            m_UIDev.SetPMaxHP(aBaseData.CurMaxHP);
            m_UIDev.SetPMaxMP(aBaseData.CurMaxMP);
            m_UIDev.SetPCurHP(aBaseData.CurHP);
            m_UIDev.SetPCurMP(aBaseData.CurMP);

            // Boss bars update only while a boss exists; their maxima are set in HandleBossSpawn.
            if (Singleton<PlayerManager>.Instance.BossControl != null)
            {
                var aBossData = Singleton<PlayerManager>.Instance.BossControl.m_aPlayerData;
                m_UIDev.SetBCurHP(aBossData.CurHP);
                m_UIDev.SetBCurMP(aBossData.CurMP);
            }
            // Attack and defense are shown as whole numbers, truncated toward zero.
            m_UIDev.SetAttack((int)aBaseData.CurAttack);
            m_UIDev.SetDefense((int)aBaseData.CurDefense);

            foreach (var item in ltMonsterHP)
            {
                m_UIDev.SetMonsterHP(item.nID, item.GetPos(), item.m_aPlayerData.CurHP, item.m_aPlayerData.CurMaxHP);
            }
            
        }
    }

   
}
