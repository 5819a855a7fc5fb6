// Stand-in for Cinemachine's CinemachineVirtualCamera: each LateUpdate puts the main camera over Follow (x, y; z kept),
// plus the current impulse shake.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        private void LateUpdate()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 p = cam.transform.position;
            if (Follow != null)
            {
                Vector3 f = Follow.position;
                p = new Vector3(f.x, f.y, p.z);
            }
            else
            {
                p -= (Vector3)CinemachineImpulseSource.s_vApplied; // undo last frame's shake when nothing is followed
            }
            Vector2 shake = CinemachineImpulseSource.GetOffset();
            CinemachineImpulseSource.s_vApplied = shake;
            cam.transform.position = p + (Vector3)shake;
        }
    }
}
