// Stand-in for UnityEngine's Animator: keeps the state last asked for by Play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The state passed to the last Play call (null before any).
        public string currentStateName { get; private set; }

        public void Play(string stateName)
        {
            currentStateName = stateName;
        }
    }
}
