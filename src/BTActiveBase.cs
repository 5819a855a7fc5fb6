/*
 * Base for action tasks in the behavior tree. MyBehaviorTree casts the task's Owner to
 * BehaviorTree and gives null for any other owner type. Each lifecycle override only calls the
 * base.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
/// <summary>
/// 行为树基类
/// </summary>
public class BTActiveBase : Action
{
    public BehaviorTree MyBehaviorTree
    {
        get
        {
            return Owner as BehaviorTree;
        }
    }

    public override void OnAwake()
    {
        base.OnAwake();
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        return base.OnUpdate();
    }

    public override void OnEnd()
    {
        base.OnEnd();
    }

    public override void OnBehaviorComplete()
    {
        base.OnBehaviorComplete();
    }
}
