/*
 * Marks a task field with float bounds, stored exactly as given with no check that min is below
 * max.
 */
namespace BehaviorDesigner.Runtime.ObjectDrawers
{
    public class FloatSliderAttribute : BehaviorDesigner.Runtime.Tasks.ObjectDrawerAttribute
    {
        public float min, max;

        public FloatSliderAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
