/*
 * Base AI behaviour for a unit: Init stores the owning AIControl and a target, and
 * UpdateMoveToTarget, which subclasses can call from Tick, steers the owner toward that target
 * along an A* node list. The path is recomputed once fSeekInterval has built up to
 * fAllSeekInterval seconds, and nodes are taken from the front of the list one at a time. Release
 * clears this state so the component can be initialised again.
 */
using System.Collections.Generic;
using UnityEngine;
public class AIComBase : MonoBehaviour
{
    protected float fAllSeekInterval = 1f;
    /// <summary>
    /// Starts equal to the interval, so the first UpdateMoveToTarget call seeks a path at once.
    /// </summary>
    protected float fSeekInterval = 1f;


    [HideInInspector]
    public AIControl m_OwnControl;
    [HideInInspector]
    public SummonControl m_aSummonControl
    { get { return m_OwnControl as SummonControl; } }
    [HideInInspector]
    public ControlBase m_aTargetControl;
    protected bool m_bPause = false;
    protected bool m_bStart = false;
    public string strDestroyEffectPath;
    #region Find Path
    protected List<NodeItem> ltNode;
    protected NodeItem m_aCurNode;
    #endregion
    public virtual void OnStart()
    {
        fSeekInterval = 1f;
    }
    public virtual void OnPause()
    {
    }


    public virtual void Tick(float fTime)
    {
    }
    public virtual void Init(AIControl _OwnControl, ControlBase _Target)
    {
        m_OwnControl = _OwnControl;
        m_aTargetControl = _Target;
    }

    /// <summary>
    /// Picks uniformly from the owner's skill list, so that list must not be empty.
    /// </summary>
    public BaseSkill GetRandomSkill()
    {
        int nRandonInt = Random.Range(0, m_OwnControl.m_ltSkill.Count);
        return m_OwnControl.m_ltSkill[nRandonInt];
    }

    public virtual void Die()
    {
        if (!string.IsNullOrEmpty(strDestroyEffectPath))
        {
            GameObject aEffect = Singleton<ResouceLoadManager>.Instance.LoadObj(strDestroyEffectPath);
            aEffect.transform.position = transform.position;
        }
    }

    public virtual void Release()
    {
        m_bPause = false;
        m_bStart = false;
        m_OwnControl = null;
        m_aTargetControl = null;
        fSeekInterval = fAllSeekInterval;
        m_aCurNode = null;
        ltNode = null;
    }

    #region MyTools Functions
    /// <summary>
    /// With fAllSeekInterval at 1 and frames of 0.4, the counter reads 0.4, 0.8, then 1.2, so the
    /// path is recomputed on the third call after a reset to 0.
    /// </summary>
    public void UpdateMoveToTarget(float fTime)
    {
        if (null != m_aTargetControl && !m_aTargetControl.bDie)
        {
            fSeekInterval += fTime;
            if (fSeekInterval >= fAllSeekInterval)
            {
                fSeekInterval = 0;
                SeekPathToTarget();
            }

            if (null != m_aCurNode)
            {
                m_OwnControl.GetCurMoveSpeedByNode(m_aCurNode);
                m_OwnControl.aCharacterRenderer.SetDirection(m_OwnControl.MoveVector);
                if (m_OwnControl.IsMovetoTargetPos(m_aCurNode.vPos)) //if reached node
                {
                    m_OwnControl.inputVector = Vector2.zero;
                    //goto next node
                    GetNextNode();
                }
            }
            else
            {
                GetNextNode();
            }
        }
        else
        {
            // With no live target, the nearest enemy at any distance becomes the new target; if
            // there is none, DoDie runs, which does nothing here unless a subclass overrides it.
            m_aTargetControl = Singleton<PlayerManager>.Instance.GetNearEnemyControlBase(m_OwnControl, float.MaxValue);
            if (null == m_aTargetControl)
            {
                DoDie();
            }
        }
    }


    public virtual void DoDie()
    { }
    protected void SeekPathToTarget()
    {
        ltNode = Singleton<AStartFindPath>.Instance.FindingPath(m_OwnControl.GetPos(), m_aTargetControl.GetPos(), m_OwnControl.fPlayerR);
        GetNextNode();
    }

    /// <summary>
    /// Takes nodes from the front; an empty or missing path leaves m_aCurNode null, so no new move
    /// is set until the next seek.
    /// </summary>
    private void GetNextNode()
    {
        if (null != ltNode && ltNode.Count > 0)
        {
            m_aCurNode = ltNode[0];
            ltNode.RemoveAt(0);
        }
        else
        {
            m_aCurNode = null;
        }
    }
    #endregion
}
