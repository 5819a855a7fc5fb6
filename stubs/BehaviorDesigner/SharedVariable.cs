// Stand-in for Behavior Designer's shared variables: values a tree's tasks share by name.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }

        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }

        public override void SetValue(object value)
        {
            if (value == null) Value = default(T);
            else if (value is T t) Value = t;
            else Value = (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public class SharedInt : SharedVariable<int>
    {
    }

    public class SharedFloat : SharedVariable<float>
    {
    }

    public class SharedVector2 : SharedVariable<Vector2>
    {
    }

    public class SharedGameObject : SharedVariable<GameObject>
    {
    }
}
