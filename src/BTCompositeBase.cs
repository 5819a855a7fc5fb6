/*
 * Composite task base whose MyBehaviorTree casts Owner to BehaviorTree, or gives null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 节点控制类
/// </summary>
public class BTCompositeBase : Composite
{
    public BehaviorTree MyBehaviorTree
    {
        get
        {
            return Owner as BehaviorTree;
        }
    }
}
