/*
 * AI component whose Tick only defers to AIComBase.Tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 只是简单的靠近攻击
/// </summary>
public class CommonAICom : AIComBase
{
    public override void Tick(float fTime)
    {
        base.Tick(fTime);
    }
}
