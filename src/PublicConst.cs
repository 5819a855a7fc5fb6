/*
 * Global constants and runtime state: resource paths, the frame time and the current level.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PublicConst
{
    // 逻辑帧时间，由场景逻辑每帧写入（暂停时为0）
    public static float fDeltaTime;
    // 战斗单位是否可以Tick；没有开场流程，默认开启
    public static bool bGameStart = true;
    // 角度为0的方向
    public static Vector2 Right = Vector2.right;
    // 地图墙的层（Co 瓦片在第8层）
    public const int WallLayer = 1 << 8;

    public const string PlayerSkillPath = "Prefer/Skill/PlayerSkill";
    public const string CopeScenePath = "Prefer/CopeScene";
    // 后接品质 "1".."4"
    public const string RandomBuffPath = "Prefer/Buff/Random";
    public const string BaotouBuffPath = "Prefer/Buff/Baotou";
    public const string WudiBuffPath = "Prefer/Buff/Wudi";
    public const string FuhuoBuffPath = "Prefer/Buff/Fuhuo";
    public const string TipsPath = "Prefer/Tips";

    // 初始解锁的技能SN
    public static List<int> ltInitOpenSkill = new List<int>();
    // 当前选中的关卡
    public static CopeSceneData m_aCurCopeScene;
    public static int m_nCurCopeSceneIndex;
}
