// Stand-in for Behavior Designer's Behavior: the component that owns a task tree, binds its shared variables by
// name and, once EnableBehavior() is called, runs one tick of the tree each Update.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class Behavior : MonoBehaviour
    {
        public Task rootTask;

        private readonly Dictionary<string, SharedVariable> m_mapVariable = new Dictionary<string, SharedVariable>();
        private readonly List<Task> m_ltTask = new List<Task>();
        private Task m_aBoundRoot;
        private bool m_bAwoken;
        private bool m_bEnabled;

        public void EnableBehavior()
        {
            Bind();
            if (!m_bAwoken)
            {
                m_bAwoken = true;
                foreach (Task t in m_ltTask) t.OnAwake();
            }
            m_bEnabled = true;
        }

        public SharedVariable GetVariable(string name)
        {
            Bind();
            return name != null && m_mapVariable.TryGetValue(name, out SharedVariable v) ? v : null;
        }

        private void OnDisable() { foreach (Task t in m_ltTask) t.Abort(); }
        public void Update()
        {
            if (!m_bEnabled || rootTask == null) return;
            Task.Execute(rootTask);
        }

        // Owner of every task, and each SharedVariable field: a named one becomes the tree's variable of that
        // name (the first field seen makes it), a missing one gets a fresh unnamed instance.
        private void Bind()
        {
            if (m_aBoundRoot == rootTask) return;
            m_aBoundRoot = rootTask;
            m_ltTask.Clear();
            m_mapVariable.Clear();
            m_bAwoken = false;
            Collect(rootTask);
            foreach (Task t in m_ltTask)
            {
                t.Owner = this;
                for (Type ty = t.GetType(); ty != null && ty != typeof(object); ty = ty.BaseType)
                {
                    foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                        SharedVariable v = (SharedVariable)f.GetValue(t);
                        if (v == null)
                        {
                            if (!f.FieldType.IsAbstract) f.SetValue(t, Activator.CreateInstance(f.FieldType));
                        }
                        else if (!string.IsNullOrEmpty(v.Name))
                        {
                            if (!m_mapVariable.TryGetValue(v.Name, out SharedVariable shared)) m_mapVariable[v.Name] = v;
                            else if (f.FieldType.IsInstanceOfType(shared)) f.SetValue(t, shared);
                            else Debug.LogWarning("Behavior " + name + ": variable " + v.Name + " is a " + shared.GetType().Name + ", not " + f.FieldType.Name);
                        }
                    }
                }
            }
        }

        private void Collect(Task t)
        {
            if (t == null) return;
            m_ltTask.Add(t);
            if (t is ParentTask p) foreach (Task c in p.children) Collect(c);
        }
    }
}
