/*
 * Layers for UI windows, from the always-present HUD up to the topmost layer. In declaration order
 * their values run from HUD 0 to Top 5.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public enum E_UIWindow_Level
{
    /// <summary>
    /// 常驻UI
    /// </summary>
    E_UIWindow_Level_HUD,
    /// <summary>
    /// 主菜单UI
    /// </summary>
    E_UIWindow_Level_Menu,
    /// <summary>
    /// 玩法UI,救护UI
    /// </summary>
    E_UIWindow_Level_PopUI,
    /// <summary>
    /// 弹窗UI
    /// </summary>
    E_UIWindow_Level_MsgBox,
    /// <summary>
    /// Loading页面UI
    /// </summary>
    E_UIWindow_Level_Loading,
    /// <summary>
    /// 最高一层UI,不会被遮挡,常驻
    /// </summary>
    E_UIWindow_Level_Top

}
