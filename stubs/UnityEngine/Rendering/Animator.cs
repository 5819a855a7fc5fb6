// Stand-in for UnityEngine's Animator: Play does nothing, as nothing is drawn.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }
    }
}
