/*
 * Enemy unit controller whose Init links an AIComBase and a Behavior Designer tree on the same
 * object to this unit and m_aEnemyControl. Each tick it drives the AI component, then the current
 * skill, then movement. Death runs the AI's death effect once and queues a boss-death command for
 * bosses.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
public class AIControl : ControlBase
{
    [HideInInspector]
    public ControlBase m_aEnemyControl;
    [HideInInspector]
    public AIComBase m_aAI;
    [HideInInspector]
    public BehaviorTree m_aBehaviorTree;
    public List<SkillData> ltSkillData;
    /// <summary>
    /// m_aEnemyControl must be set before Init, because the AI component and the tree both receive
    /// its value here.
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_aAI = GetComponent<AIComBase>();
        if (null != m_aAI)
        {
            m_aAI.Init(this, m_aEnemyControl);
        }
        m_aBehaviorTree = GetComponent<BehaviorTree>();
        if (null != m_aBehaviorTree)
        {
            m_aBehaviorTree.Init(this, m_aEnemyControl);
            m_aBehaviorTree.Start();
        }
        
    }
    protected override void Tick(float fdeltaTime)
    {
      if (!bCanTick())
        {
            return;
        }
        base.Tick(fdeltaTime);
        if (null != m_aAI)
        {
            m_aAI.Tick(fdeltaTime);
        }
        if (null != m_aCurSkill)
        {
            m_aCurSkill.Tick(fdeltaTime);
        }
        Move(fdeltaTime);
    }

    public override void Die()
    {
        if (!m_bDie)
        {
            base.Die();
            if (null != m_aAI)
            {
                m_aAI.Die();
            }
            if(bIsBoss)
            {
                Cmd_BossDie cmd = new Cmd_BossDie();
                cmd.nID = nID;
                Singleton<CommandManager>.Instance.VQueueCommand(cmd);
            }
        }
    }

    public override void Release()
    {
        base.Release();
        if (null != m_aAI)
        {
            m_aAI.Release();
        }
    }

    /// <summary>
    /// The normalised offset makes speed independent of distance: a node 3 units to the right with
    /// speed 2 gives a MoveVector of (2,0).
    /// </summary>
    public Vector2 GetCurMoveSpeedByNode(NodeItem aNode)
    {
        inputVector = aNode.GetPos() - GetPos();
        inputVector.Normalize();
        MoveVector = m_aPlayerData.CurMoveSpeed * inputVector;
        return MoveVector;
    }

    public bool IsMovetoTargetPos(Vector2 vPos)
    {
        if (Vector2.Distance(GetPos(), vPos) < 0.3f)
        {
            inputVector = Vector2.zero;
            return true;
        }
        return false;
    }
}
