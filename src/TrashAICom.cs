/*
 * Minion AI that casts a random skill at the player on a cooldown and otherwise moves through
 * NPCMoveState. Init builds the move state and takes the cooldown from AllSkillData. Dying queues
 * a player victory command.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 小怪的专用AI
/// </summary>
public class TrashAICom : AIComBase
{
    // 技能读秒
    public float fSkillIntervalCD = 3f;
    //当前读秒
    float fCD = 1f;

    NPCMoveState m_aNPCMoveState;
    public override void Init(AIControl _OwnControl, ControlBase _Target)
    {
        base.Init(_OwnControl, _Target);

        m_aNPCMoveState = new NPCMoveState(m_OwnControl);
        // Replaces the inspector fSkillIntervalCD with the shared enemy value.
        fSkillIntervalCD = Singleton<AllSkillData>.Instance.EnemySkillCD;
    }

    public override void Tick(float fdeltaTime)
    {
        base.Tick(fdeltaTime);
        //如果当前没有正在释放的技能，则自动释放技能
        if (null == m_OwnControl.m_aCurSkill)
        {
            //正常情况
            // 使用技能
            this.AutoSkillUpdate(fdeltaTime);
        }
        // The countdown runs on every tick, even during a cast, so the next cast can follow right
        // after one ends.
        fCD -= fdeltaTime;

        if (m_OwnControl.bCanMove())
        {
            m_aNPCMoveState.Tick(fdeltaTime);
        }
    }
    /// <summary>
    /// 处理自动施放技能
    /// </summary>
    /// <param name="deltaTime"></param>
    protected void AutoSkillUpdate(float deltaTime)
    {
        if (!m_OwnControl.bCanAttack())
        {
            return;
        }

        if (fCD <= 0f)
        {
            //处理使用技能
            BaseSkill aSkill = this.GetRandomSkill();
            PlayerControl aTargetCom = Singleton<PlayerManager>.Instance.PlayerControlCom;
            if (null != aTargetCom)
            {
                //计算目标角度
                Vector2 angle = Singleton<PlayerManager>.Instance.GetAngleByTwoControl(m_OwnControl, aTargetCom);
                m_OwnControl.UseSkill(aSkill, angle, aTargetCom, m_OwnControl.GetPos());
            }
            // The cooldown restarts even when no player is found; with the starting value of 1,
            // the first attempt comes after one second.
            fCD = fSkillIntervalCD;
            // NPCMoveState.Stand(0.5f) is called after every attempt, cast or not.
            m_aNPCMoveState.Stand(0.5f);
        }
    }

    /// <summary>
    /// 死亡因为是玩家召唤的 不是本身战力。所以聚集不到
    /// </summary>
    public override void Die()
    {
        base.Die();
        Cmd_PlayerVictory cmd = new Cmd_PlayerVictory();
        Singleton<CommandManager>.Instance.VQueueCommand(cmd);
    }

    public override void Release()
    {
        base.Release();
        fCD = 1f;
    }
}
