// Stand-in for UnityEngine's Animation (legacy): Sample() applies the current state; there is no state to apply here.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public void Sample() { }
    }
}
