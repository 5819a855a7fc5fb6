/*
 * Data for an enemy that keeps a typed EnemyControl reference, which is null if the control is
 * some other type.
 */
using UnityEngine;

public class EnemyData : BaseData
{
    public EnemyControl m_aEnemyControl;
    public EnemyData(ControlBase aControlBase) : base(aControlBase)
    {
        m_aEnemyControl = m_aControl as EnemyControl;
    }

    public override void Init()
    {
        base.Init();
        InitSkillData();
    }

    void InitSkillData()
    {
    }
}
