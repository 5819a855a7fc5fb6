/*
 * Integer counterpart of the float slider attribute; the bounds are stored unchecked, exactly as
 * passed.
 */
namespace BehaviorDesigner.Runtime.ObjectDrawers
{
    public class IntSliderAttribute : BehaviorDesigner.Runtime.Tasks.ObjectDrawerAttribute
    {
        public int min, max;

        public IntSliderAttribute(int min, int max) { this.min = min; this.max = max; }
    }
}
