/*
 * Defines command payload classes. Each subclass overrides VGetCommandType to return one fixed
 * CommandType tag, and CommandManager uses that tag to pick which listeners receive the object.
 * The public fields carry the data those listeners read. Nothing here checks or fills the fields,
 * so the sender must set them before queuing or triggering the command.
 */
using UnityEngine;


public class BaseCommandData : IEngineCommandData
{
    /// <summary>
    /// Subclasses that do not override this report CmdType_Unknow, so they reach only listeners
    /// registered for that tag.
    /// </summary>
    public virtual CommandType VGetCommandType()
	{
		return CommandType.CmdType_Unknow;
	}
}

public class Cmd_JoystickMove : BaseCommandData
{
	/// <summary>
	/// Set by the sender; the struct defaults to zero if left unset.
	/// </summary>
	public Vector2 inputVector;
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_JoystickMove;
	}

}


public class Cmd_JoystickMoveEnd : BaseCommandData
{
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_JoystickMoveEnd;
	}
}

public class Cmd_AttackDown : BaseCommandData
{
	public int nAttackIndex;

    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_AttackDown;
    }
}
public class Cmd_AttackPressed : BaseCommandData
{
    public int nAttackIndex;
    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_AttackPressed;
    }

}
public class Cmd_AttackPressedValue : BaseCommandData
{
	public int nAttackIndex;
	/// <summary>
	/// Travels together with nAttackIndex, so one command carries both the attack slot and its
	/// pressed duration.
	/// </summary>
	public float fPressedTime;
    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_AttackPressedValue;
    }

}
public class Cmd_AttackUp : BaseCommandData
{
    public int nAttackIndex;
    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_AttackUp;
    }
}
public class Cmd_StartCD : BaseCommandData
{
	public int nSkillID;
	/// <summary>
	/// Paired with nSkillID; nothing here validates that the value is positive.
	/// </summary>
	public float fCD;
    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_StartCD;
    }
}

public class Cmd_PlayerDie : BaseCommandData
{
    public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_PlayerDie;
	}
}
public class Cmd_PlayerVictory : BaseCommandData
{
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_PlayerVictory;
	}
}

public class Cmd_ShowHurtValue : BaseCommandData
{
	public enum HurtType
	{
		E_Normal,//减法
		E_Crit,//暴击
		E_Add,//加血
		E_Spe//其他特殊的
	}
	/// <summary>
	/// Chooses among the four HurtType cases listed above; it defaults to E_Normal, the first
	/// member, if unset.
	/// </summary>
	public HurtType nType;
	public float fValue;
	public Vector3 vPos;
	public string strDes;
    public override CommandType VGetCommandType()
    {
        return CommandType.CmdType_ShowHurtValue;
    }
}

public class Cmd_DelEnemyWave : BaseCommandData
{
	public int nID;
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_DelEnemyWave;
	}
}

public class Cmd_BossDie : BaseCommandData
{
	public int nID;
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_BossDie;
	}
}

public class Cmd_ShowGoToNextScene : BaseCommandData
{
	public int nIndex;
	/// <summary>
	/// Left null unless the sender assigns a list, so listeners that read it should expect null.
	/// </summary>
	public System.Collections.Generic.List<BuffDataBase> ltBuffDataBase;
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_ShowGoToNextScene;
	}
}

public class Cmd_BossSpawn : BaseCommandData
{
	/// <summary>
	/// The initializers give a command that was never filled in the values false, false and 0.
	/// </summary>
	public bool bSpawn = false;
	public bool bBoss = false;
	public int nID = 0;
	public override CommandType VGetCommandType()
	{
		return CommandType.CmdType_BossSpawn;
	}
}
