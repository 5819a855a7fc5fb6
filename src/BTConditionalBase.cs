/*
 * Conditional task base; MyBehaviorTree is Owner cast to BehaviorTree, null for other owners.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 条件基类
/// </summary>
public class BTConditionalBase : Conditional
{
    public BehaviorTree MyBehaviorTree
    {
        get
        {
            return Owner as BehaviorTree;
        }
    }
}
