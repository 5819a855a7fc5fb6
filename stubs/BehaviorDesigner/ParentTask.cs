// Stand-in for Behavior Designer's parent tasks: ParentTask, Composite, Decorator and the Sequence and Selector composites.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class ParentTask : Task
    {
        public List<Task> children = new List<Task>();

        protected TaskStatus RunChild(Task child) { return Execute(child); }
    }

    public abstract class Composite : ParentTask
    {
        private int m_nIndex;
        internal override void Abort() { base.Abort(); m_nIndex = 0; }

        // Runs the children in order from where the last tick stopped; a child ending with stopOn ends the run.
        protected TaskStatus RunChildren(TaskStatus stopOn)
        {
            while (m_nIndex < children.Count)
            {
                TaskStatus s = RunChild(children[m_nIndex]);
                if (s == TaskStatus.Running) return s;
                m_nIndex++;
                if (s == stopOn) { m_nIndex = 0; return s; }
            }
            m_nIndex = 0;
            return stopOn == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    public abstract class Decorator : ParentTask
    {
    }

    // Succeeds when every child succeeds; stops at the first failure.
    public class Sequence : Composite
    {
        public override TaskStatus OnUpdate() { return RunChildren(TaskStatus.Failure); }
    }

    // Succeeds at the first child that succeeds; fails when all fail.
    public class Selector : Composite
    {
        public override TaskStatus OnUpdate() { return RunChildren(TaskStatus.Success); }
    }
}
