// Stand-in for Behavior Designer's task base classes: Task, Action, Conditional and TaskStatus.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure,
        Success,
        Running
    }

    public abstract class Task
    {
        private bool m_bRunning;

        // The tree component running this task.
        public Behavior Owner { get; set; }
        public GameObject gameObject => Owner != null ? Owner.gameObject : null;
        public Transform transform => Owner != null ? Owner.transform : null;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }
        public virtual void OnBehaviorComplete() { }

        protected GameObject GetDefaultGameObject(GameObject go) { return go == null ? gameObject : go; }

        internal virtual void Abort() { if (m_bRunning) { m_bRunning = false; OnEnd(); } }
        // One tick of the task: OnStart when it was not running, then OnUpdate, then OnEnd once it finishes.
        internal static TaskStatus Execute(Task t)
        {
            if (!t.m_bRunning)
            {
                t.m_bRunning = true;
                t.OnStart();
            }
            TaskStatus s = t.OnUpdate();
            if (s != TaskStatus.Running)
            {
                t.m_bRunning = false;
                t.OnEnd();
            }
            return s;
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }
}
