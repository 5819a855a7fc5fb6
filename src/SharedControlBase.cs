/*
 * Shared behavior tree variable holding a ControlBase; a ControlBase converts implicitly into a
 * new wrapper.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 自定义行为树控制
/// </summary>
[System.Serializable]
public class SharedControlBase : SharedVariable<ControlBase>
{
    public static implicit operator SharedControlBase(ControlBase value) { return new SharedControlBase { Value = value }; }
}
