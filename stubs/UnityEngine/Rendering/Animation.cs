// Stand-in for UnityEngine's Animation (legacy): Sample() applies the current state; here it is counted.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public int sampleCount { get; private set; }

        public void Sample() { sampleCount++; }
    }
}
