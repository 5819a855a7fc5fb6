/*
 * Drives the player's fighter from joystick and attack commands: the move stick stores a unit
 * direction and its angle, the skill stick stores a separate aim, and an attack picks a skill by
 * index and aims it at the nearest enemy or along the move direction. Each Tick advances the
 * running skill or, when none runs, auto-casts skill slot 0. Movement updates only while the
 * running skill allows it. Bullets get their rotation and hurt value here, and strong hits shake
 * the camera.
 */
using Cinemachine;
using UnityEngine;

public class PlayerControl :ControlBase
{
   
    public CinemachineImpulseSource m_aImpulseSource;

    public GameObject m_aBullet;

    public string strNormalBulletPath;
    private float m_fJoystickAngle;
    public float JoystickAngle { get => m_fJoystickAngle;}

    public PlayerMoveState m_aPlayerMoveState;

    Vector2 SkillInputVector;
    float m_fSkillJoystickAngle;

    public override void Init()
    {
        base.Init();
        m_aImpulseSource = GetComponent<CinemachineImpulseSource>();
        m_PlayerType = T_PlayerType.Player;
        m_aPlayerData = new PlayerData(this);
        m_aPlayerData.Init();

        InitSkill();

        m_aPlayerMoveState = new PlayerMoveState(this);
    }

    protected override void AddListener()
    {
        base.AddListener();

        Singleton<CommandManager>.Instance.VAddListener(OnAttackDown, CommandType.CmdType_AttackDown);
        Singleton<CommandManager>.Instance.VAddListener(OnAttackPressed, CommandType.CmdType_AttackPressed);
        Singleton<CommandManager>.Instance.VAddListener(OnAttackPressedValue, CommandType.CmdType_AttackPressedValue);
        Singleton<CommandManager>.Instance.VAddListener(OnAttackUp, CommandType.CmdType_AttackUp);
    }

    protected override void RemoveListener()
    {
        base.RemoveListener();

        Singleton<CommandManager>.Instance.VRemoveListener(OnAttackDown, CommandType.CmdType_AttackDown);
        Singleton<CommandManager>.Instance.VRemoveListener(OnAttackPressed, CommandType.CmdType_AttackPressed);
        Singleton<CommandManager>.Instance.VRemoveListener(OnAttackPressedValue, CommandType.CmdType_AttackPressedValue);
        Singleton<CommandManager>.Instance.VRemoveListener(OnAttackUp, CommandType.CmdType_AttackUp);
    }

    private void OnAttackUp(IEngineCommandData cmd)
    {

    }

    private void OnAttackPressedValue(IEngineCommandData cmd)
    {

    }

    private void OnAttackPressed(IEngineCommandData cmd)
    {
    }

    private void OnAttackDown(IEngineCommandData cmd)
    {
        if (bCanAttack())
        {
                Cmd_AttackDown attack = cmd as Cmd_AttackDown;
                ControlBase enemy;
                // Offset to the nearest living enemy of another camp with no range limit, or
                // Vector2.zero with a null enemy when none exists.
                Vector2 vAngle = Singleton<PlayerManager>.Instance.GetAngleByNearEnemyControlBase(this, float.MaxValue, out enemy);
                BaseSkill aSkill = GetSkillById(attack.nAttackIndex);

                // Move-direction skills ignore the enemy for aiming: Vector2.one is the fallback,
                // the last stick direction overrides it, and a stick held right now overrides
                // both; e.g. a stick released after pointing left gives (-1,0).
                if (aSkill.m_aSkillData.UseMoveDir)
                {
                vAngle = Vector2.one;
                if (LastInputVector != Vector2.zero)
                {
                    vAngle = LastInputVector;
                }
                if (inputVector != Vector2.zero)
                {
                    vAngle = inputVector;
                }
            }
                else
                {
                    // Without any enemy the skill aims along the live stick, which is Vector2.zero
                    // when the stick is idle.
                    if (null == enemy)
                    {
                        vAngle = inputVector;
                    }
                }
                UseSkill(aSkill, vAngle, enemy, GetPos());
        }
    }

    internal void RemoveTempBuff()
    {
        m_aPlayerData.RemoveTempBuff();
    }

    /// <summary>
    /// Keeps the last non-zero direction so move-direction skills still have an aim after the stick
    /// is released.
    /// </summary>
    public void OnJoystickMoveEnd()
    {
        if (inputVector != Vector2.zero)
        {
            LastInputVector = inputVector;
        }
        inputVector = Vector2.zero;

    }

    /// <summary>
    /// Stores a unit direction and its signed angle in degrees from PublicConst.Right,
    /// counterclockwise positive and within -180 to 180; a zero input stays zero.
    /// </summary>
    public void OnJoystickMove(Vector2 vDir)
    {
        inputVector = vDir.normalized;
        m_fJoystickAngle = Vector2.SignedAngle(PublicConst.Right, inputVector);
        inputVector = Vector2.ClampMagnitude(inputVector, 1);
    }

    /// <summary>
    /// Records the skill stick's final aim for FreeBullet, then moves the running skill's origin to
    /// the player's current position; PressUp opens the gate for immediate and press skills, while
    /// sing skills ignore it.
    /// </summary>
    public void OnSkillJoystickMoveEnd(Vector2 vDir,int nSkillID)
    {
        SkillInputVector = vDir.normalized;
        m_fSkillJoystickAngle = Vector2.SignedAngle(PublicConst.Right, SkillInputVector);
        SkillInputVector = Vector2.ClampMagnitude(SkillInputVector, 1);

        if (m_aCurSkill != null)
        {
            m_aCurSkill.m_aSkillPos =  GetPos();
            m_aCurSkill.PressUp();
        }
    }

    public void OnSkillJoystickMove(Vector2 vDir, int nSkillID)
    {
        
    }

    protected override void Tick(float fdeltaTime)
    {
        if (!bCanTick())
        {
            return;
        }

        base.Tick(fdeltaTime);

        // Auto-casting only runs while no skill is active, so it never interrupts a cast.
        if (m_aCurSkill != null)
        {
            m_aCurSkill.Tick(fdeltaTime);
        }
        else
        {
            AutoSkillUpdate(fdeltaTime);
         
        }         

        // The movement state updates only when the running skill allows moving, while Move runs
        // every tick either way.
        if(m_aCurSkill == null || m_aCurSkill.CanMove())
          m_aPlayerMoveState.Tick(fdeltaTime);
        Move(fdeltaTime);
    }

    public override void UseSkill(BaseSkill aSkill, Vector2 vAngle, ControlBase enemy, Vector3 vSkillPos)
    {
        base.UseSkill(aSkill, vAngle,enemy, vSkillPos);


        if (m_aCurSkill != null&&!m_aCurSkill.CanMove())
        {
            m_aPlayerMoveState.Stand();
        }
    }

    protected override void AutoSkillUpdate(float deltaTime)
    {
        if(!bCanAttack())
        {
            return;
        }

        // Slot 0 fires on its own whenever it is off cooldown and an enemy exists; with no enemy
        // nothing is cast.
        if (!m_ltSkill[0].InCD())
        {
            ControlBase aEnemy;
            Vector2 vAngle = Singleton<PlayerManager>.Instance.GetAngleByNearEnemyControlBase(this, float.MaxValue, out aEnemy);
            if (aEnemy != null)
            {
                UseSkill(m_ltSkill[0], vAngle, aEnemy, GetPos());
            }
        }
    }

 

    private void FixedUpdate()
    {
        // Pins the z coordinate to 2 on every physics step, overriding any depth change.
        transform.position = new Vector3(transform.position.x, transform.position.y, 2);
    }

    public override void SkillEnd()
    {
        base.SkillEnd();
    }

    public override void FreeBullet(ControlBase enemy,int nSkillID,GameObject obj, int nHurtValue, float fStartAngle)
    {
        BaseSkill aSkill = GetSkillById(nSkillID);

        // When the skill stick was aimed and the skill shows arrows, the stick angle replaces the
        // computed one; SkillInputVector keeps its last value between casts.
        if (SkillInputVector != Vector2.zero&& aSkill.m_aSkillData.m_bShowArrows)
        {
            fStartAngle = m_fSkillJoystickAngle;
        }

        obj.transform.rotation = Quaternion.Euler(0, 0, fStartAngle);
            obj.GetComponent<BulletBase>().Init(nSkillID, nHurtValue, fStartAngle, m_eCamp, m_PlayerType, this, enemy);
    }

    public override HurtAgs HurtCharacter(int nSkillID, int nHurtValue, ControlBase aControlBase)
    {
        HurtAgs values=base.HurtCharacter(nSkillID, nHurtValue, aControlBase);

        // The camera shakes when the skill is set to shake or the hit was a crit or bMiaoSha.
        if (GetSkillById(nSkillID).m_aSkillData.bShake || values.bCrit || values.bMiaoSha)
        {
            m_aImpulseSource.GenerateImpulse();
        }

        return values;
    }
    public override void Die()
    {
        // The guard keeps Cmd_PlayerDie from being queued again once m_bDie is set.
        if (!m_bDie)
        {
            base.Die();
            Cmd_PlayerDie aCmd = new Cmd_PlayerDie();

            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            m_aPlayerMoveState.Stand();
        }
       

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

}
