/*
 * AI control set up as a normal (non-boss) enemy: each Init creates fresh EnemyData, gives it the
 * skill list and then builds the skills.
 */
using UnityEngine;

/// <summary>
/// AI控制
/// </summary>
public class EnemyControl : AIControl
{
    public override void Init()
    {
        base.Init();
        bIsBoss = false;
        bEnemyWave = false;
        m_PlayerType = T_PlayerType.Enemy;
        m_aPlayerData = new EnemyData(this);
        m_aPlayerData.Init();

        m_aPlayerData.m_ltSkillData = ltSkillData;

        InitSkill();
    }


    private void FixedUpdate()
    {
        // Each physics step pins z to 2 and keeps x and y.
        transform.position = new Vector3(transform.position.x, transform.position.y, 2f);
    }

    public override HurtAgs HurtCharacter(int nSkillID, int nHurtValue, ControlBase aControlBase)
    {
        return base.HurtCharacter(nSkillID, nHurtValue, aControlBase);
    }
}
