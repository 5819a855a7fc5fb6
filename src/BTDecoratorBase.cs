/*
 * Decorator task base exposing Owner cast to BehaviorTree as MyBehaviorTree.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

//BT装饰基类
public class BTDecoratorBase : Decorator
{
    public BehaviorTree MyBehaviorTree
    {
        get
        {
            return Owner as BehaviorTree;
        }
    }
}
