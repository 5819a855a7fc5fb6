/*
 * Condition task that succeeds exactly when the tree owner's bCanMove returns true.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class CanMove : BTConditionalBase
{
    public override TaskStatus OnUpdate()
    {
        if (!MyBehaviorTree.m_OwnControl.bCanMove())
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
    }
}
