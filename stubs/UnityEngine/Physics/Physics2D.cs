// Stand-in for UnityEngine's Physics2D: raycasts against the active colliders, and Simulate(), run once a frame
// after the updates, which reports overlaps that begin or end as OnCollisionEnter2D/Exit2D to the behaviours of
// both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        private class Contact
        {
            public Collider2D a, b;
            public Vector2 n; // n points from b to a
            public long Key => Math.Min(a.nSeq, b.nSeq) * (1L << 32) + Math.Max(a.nSeq, b.nSeq);
        }

        private static readonly List<Collider2D> s_ltCollider = new List<Collider2D>();
        private static readonly List<Contact> s_ltContact = new List<Contact>();
        private static readonly HashSet<long> s_setContact = new HashSet<long>();
        private static readonly List<Contact> s_ltPendingExit = new List<Contact>();

        internal static void Register(Collider2D c)
        {
            if (!s_ltCollider.Contains(c)) s_ltCollider.Add(c);
        }

        // A collider leaving the simulation ends its contacts; the exits are sent at the next Simulate.
        internal static void Unregister(Collider2D c)
        {
            s_ltCollider.Remove(c);
            for (int i = s_ltContact.Count - 1; i >= 0; i--)
            {
                Contact k = s_ltContact[i];
                if (k.a != c && k.b != c) continue;
                s_ltContact.RemoveAt(i);
                s_setContact.Remove(k.Key);
                s_ltPendingExit.Add(k);
            }
        }

        private static bool Alive(Collider2D c) => c != null && c.gameObject != null && c.isActiveAndEnabled;

        /// <summary>
        /// Unlike Unity's Physics2D.Simulate, which takes a time step, moves bodies and pushes
        /// overlapping ones apart, this takes no step and only reports the overlaps that begin or
        /// end.
        /// </summary>
        public static void Simulate()
        {
            foreach (Collider2D c in s_ltCollider.ToArray()) if (!Alive(c)) Unregister(c);
            Contact[] arrExit = s_ltPendingExit.ToArray();
            s_ltPendingExit.Clear();
            foreach (Contact k in arrExit) SendExit(k);

            // find the overlapping pairs
            Collider2D[] arr = s_ltCollider.ToArray();
            Bounds2D[] arrBounds = new Bounds2D[arr.Length];
            bool[] arrBody = new bool[arr.Length];
            for (int i = 0; i < arr.Length; i++) { arrBounds[i] = arr[i].GetBounds(); arrBody[i] = arr[i].attachedRigidbody != null; }
            List<Contact> ltFound = new List<Contact>();
            List<Shape2D> ltA = new List<Shape2D>(), ltB = new List<Shape2D>();
            for (int i = 0; i < arr.Length; i++)
            {
                for (int j = i + 1; j < arr.Length; j++)
                {
                    Collider2D a = arr[i], b = arr[j];
                    if (a.gameObject == b.gameObject || (!arrBody[i] && !arrBody[j]) || (a.IsTilemap && b.IsTilemap)) continue;
                    if (!arrBounds[i].Intersects(arrBounds[j])) continue;
                    ltA.Clear(); ltB.Clear();
                    a.AddShapes(ltA, arrBounds[j]);
                    b.AddShapes(ltB, arrBounds[i]);
                    float fBest = float.NegativeInfinity;
                    Contact k = null;
                    foreach (Shape2D sa in ltA)
                        foreach (Shape2D sb in ltB)
                            if (Overlap(sa, sb, out Vector2 n, out float d) && d > fBest)
                            {
                                fBest = d;
                                k = new Contact { a = a, b = b, n = n };
                            }
                    if (k != null) ltFound.Add(k);
                }
            }

            HashSet<long> setFound = new HashSet<long>();
            foreach (Contact k in ltFound) setFound.Add(k.Key);
            foreach (Contact k in s_ltContact.ToArray())
            {
                if (setFound.Contains(k.Key)) continue;
                s_ltContact.Remove(k);
                s_setContact.Remove(k.Key);
                SendExit(k);
            }
            foreach (Contact k in ltFound)
            {
                // a handler may have switched one of them off meanwhile
                if (s_setContact.Contains(k.Key) || !Alive(k.a) || !Alive(k.b) || !s_ltCollider.Contains(k.a) || !s_ltCollider.Contains(k.b)) continue;
                s_ltContact.Add(k);
                s_setContact.Add(k.Key);
                Send(k, true);
            }
        }

        private static void SendExit(Contact k) { Send(k, false); }

        private static void Send(Contact k, bool bEnter)
        {
            string strMsg = bEnter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            Dispatch(k.a, strMsg, MakeCollision(k.b, k.n, bEnter));
            Dispatch(k.b, strMsg, MakeCollision(k.a, -k.n, bEnter));
        }

        private static Collision2D MakeCollision(Collider2D other, Vector2 n, bool bEnter)
        {
            ContactPoint2D[] arr = bEnter ? new[] { new ContactPoint2D { normal = n } } : new ContactPoint2D[0];
            return new Collision2D { collider = other, contacts = arr };
        }

        // Calls the message on every MonoBehaviour of the collider's object (like Unity, disabled ones too).
        private static void Dispatch(Collider2D self, string strMsg, object arg)
        {
            if (self == null || self.gameObject == null) return;
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>()) if (mb != null) Engine.Send(mb, strMsg, arg);
        }

        // The nearest collider on a layer in layerMask that the ray meets within distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Only the collider is filled in; Unity's RaycastHit2D also reports the point, normal,
            // distance and fraction of the hit.
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return hit;
            Vector2 end = origin + d * Math.Min(distance, 1e6f);
            Bounds2D q = new Bounds2D(Vector2.Min(origin, end), Vector2.Max(origin, end));
            float fBest = float.PositiveInfinity;
            List<Shape2D> lt = new List<Shape2D>();
            foreach (Collider2D c in s_ltCollider)
            {
                if (!Alive(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                lt.Clear();
                c.AddShapes(lt, q);
                foreach (Shape2D s in lt)
                {
                    if (!RayShape(origin, d, s, out float t) || t > distance || t >= fBest) continue;
                    fBest = t;
                    hit = new RaycastHit2D { collider = c };
                }
            }
            return hit;
        }

        // Distance t >= 0 along unit d to the shape; a ray starting inside hits at 0.
        private static bool RayShape(Vector2 o, Vector2 d, Shape2D s, out float t)
        {
            t = 0f;
            if (s.bCircle)
            {
                Vector2 m = o - s.c;
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.r * s.r;
                if (c <= 0f) return true;
                float disc = b * b - c;
                if (b > 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                return true;
            }
            float tIn = 0f, tOut = float.PositiveInfinity;
            bool bInside = true;
            for (int i = 0; i < s.p.Length; i++)
            {
                Vector2 e = s.p[(i + 1) % s.p.Length] - s.p[i], en = new Vector2(e.y, -e.x).normalized;
                float num = Vector2.Dot(en, o - s.p[i]), den = Vector2.Dot(en, d);
                if (num > 0f) bInside = false;
                if (Math.Abs(den) < 1e-9f) { if (num > 0f) return false; continue; }
                float ti = -num / den;
                if (den < 0f) { if (ti > tIn) tIn = ti; }
                else tOut = Math.Min(tOut, ti);
                if (tIn > tOut) return false;
            }
            if (bInside) t = 0f;
            else t = tIn;
            return true;
        }

        // Overlap of a and b: normal n from b towards a and penetration depth.
        private static bool Overlap(Shape2D a, Shape2D b, out Vector2 n, out float depth)
        {
            if (a.bCircle && b.bCircle)
            {
                Vector2 v = a.c - b.c;
                float dist = v.magnitude;
                depth = a.r + b.r - dist;
                n = dist > 1e-6f ? v / dist : Vector2.up;
                return depth > 0f;
            }
            // a circle and a tile: tiles are the only polygons and never meet each other
            bool bSwap = b.bCircle;
            Shape2D circle = bSwap ? b : a, poly = bSwap ? a : b;
            bool bHit = CirclePoly(circle, poly, out n, out depth);
            if (bSwap) n = -n;
            return bHit;
        }

        private static bool CirclePoly(Shape2D circle, Shape2D poly, out Vector2 n, out float depth)
        {
            float fBestInside = float.NegativeInfinity, fBestDist = float.PositiveInfinity;
            Vector2 nInside = Vector2.up, q = poly.c;
            bool bInside = true;
            for (int i = 0; i < poly.p.Length; i++)
            {
                Vector2 p0 = poly.p[i], e = poly.p[(i + 1) % poly.p.Length] - p0, en = new Vector2(e.y, -e.x).normalized;
                float sd = Vector2.Dot(en, circle.c - p0);
                if (sd > 0f) bInside = false;
                if (sd > fBestInside) { fBestInside = sd; nInside = en; }
                float t = Mathf.Clamp01(Vector2.Dot(circle.c - p0, e) / Math.Max(e.sqrMagnitude, 1e-12f));
                Vector2 cp = p0 + e * t;
                float dist = (circle.c - cp).magnitude;
                if (dist < fBestDist) { fBestDist = dist; q = cp; }
            }
            if (bInside)
            {
                n = nInside;
                depth = circle.r - fBestInside;
                return true;
            }
            n = fBestDist > 1e-6f ? (circle.c - q) / fBestDist : nInside;
            depth = circle.r - fBestDist;
            return depth > 0f;
        }
    }
}
