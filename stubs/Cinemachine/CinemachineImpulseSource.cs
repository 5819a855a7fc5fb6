// Stand-in for Cinemachine's CinemachineImpulseSource: GenerateImpulse() starts a small shake of the main camera
// that fades out over 0.2 s (applied by the virtual camera).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public const float Duration = 0.2f;
        public float amplitude = 0.1f;

        private static readonly List<(float start, float amp)> s_lt = new List<(float, float)>();
        internal static Vector2 s_vApplied;

        public void GenerateImpulse()
        {
            s_lt.Add((Time.time, amplitude));
        }

        // Sum of the live impulses: a decaying oscillation.
        public static Vector2 GetOffset()
        {
            Vector2 v = Vector2.zero;
            for (int i = s_lt.Count - 1; i >= 0; i--)
            {
                float age = Time.time - s_lt[i].start;
                if (age < 0f || age >= Duration) { s_lt.RemoveAt(i); continue; }
                float k = s_lt[i].amp * (1f - age / Duration);
                v += new Vector2((float)Math.Sin(age * 90f), (float)Math.Cos(age * 70f)) * k;
            }
            return v;
        }
    }
}
