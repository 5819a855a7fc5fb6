/// <summary>
/// Summoned unit built on AIControl: Init tags it as Summon and gives it its own SummonData. Each
/// Tick runs the base tick, then its AI if one is set, then movement.
/// </summary>
public class SummonControl : AIControl
{
    public int nOwnSkillID;
    public override void Init()
    {
        base.Init();
        m_PlayerType = T_PlayerType.Summon;
        m_aPlayerData = new SummonData(this);
        m_aPlayerData.Init();
    }
    protected override void Tick(float fdeltaTime)
    {
        base.Tick(fdeltaTime);
        if(null != m_aAI)
        {
            m_aAI.Tick(fdeltaTime);
        }
        Move(fdeltaTime);
    }
}
