/*
 * Condition that succeeds only when the tree owner's bDie is true.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

//是否死亡的条件
public class IsDie : BTConditionalBase
{
    public override TaskStatus OnUpdate()
    {
        if (!MyBehaviorTree.m_OwnControl.bDie)
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
