// Stand-in for UnityEngine.Events' UnityEvent and UnityEvent<T0>: persistent calls (set by the data loader) run first,
// then the listeners added at run time.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<(Object target, string method)> m_ltPersistent = new List<(Object, string)>();

        // target: the component whose public method of that name is called.
        public void AddPersistentCall(Object target, string methodName) { m_ltPersistent.Add((target, methodName)); }

        protected void InvokePersistent(object[] args)
        {
            foreach ((Object target, string method) in m_ltPersistent.ToArray())
                if (target != null) Call(target, method, args);
        }

        // Calls a public instance method of that name taking the event's argument or nothing.
        private static void Call(object target, string strMethod, object[] args)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != strMethod) continue;
                ParameterInfo[] ps = m.GetParameters();
                bool bArg = ps.Length == 1 && args.Length == 1 && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0]));
                if (ps.Length != 0 && !bArg) continue;
                try
                {
                    m.Invoke(target, bArg ? args : null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
                return;
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_lt = new List<UnityAction>();

        /// <summary>
        /// Listeners can only be added in this stub, while Unity's events also have RemoveListener
        /// and RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) { m_lt.Add(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in m_lt.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_lt = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_lt.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in m_lt.ToArray()) a(arg0);
        }
    }
}
