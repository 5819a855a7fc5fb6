/*
 * Shared command contract: every command reports its CommandType, and listeners of the delegate
 * type receive any command through the interface, so they can tell commands apart without knowing
 * the concrete class.
 */
using UnityEngine;

/// <summary>
/// 
/// 引擎命令系统
/// 
/// </summary>

public interface IEngineCommandData {
	CommandType VGetCommandType();
}

public delegate void CommandListenerDeleagate(IEngineCommandData cmd);

public enum CommandType {
	/// <summary>
	/// Unknow is -1 so it lies outside the zero-based range of real command values.
	/// </summary>
	CmdType_Unknow = -1,
	CmdType_JoystickMove = 0,       //移动点击
	CmdType_JoystickMoveEnd = 1,    //移动结束
	CmdType_AttackDown = 2,			//长按
	CmdType_AttackPressed = 3,     //长按中
	CmdType_AttackPressedValue = 4,//长按中-角度
	CmdType_AttackUp = 5,          //长按抬起
	CmdType_StartCD = 6,          //开始CD
	CmdType_PlayerDie = 7,			//玩家死亡
	CmdType_PlayerVictory = 8,     //胜利
	CmdType_ShowHurtValue = 9,      //显示伤害Value
	CmdType_DelEnemyWave = 10,      //删除波组完成
	CmdType_BossDie = 11,            //Boss死亡
	CmdType_ShowGoToNextScene = 12, //出现去下一关按钮
	CmdType_BossSpawn = 13            //Boss出生
}
