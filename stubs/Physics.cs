// Stand-in for Unity's physics (UnityEngine), kept plain: every collider is a box around its
// object, triggers meet once a fixed step, and a line finds the first box it enters. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The stand-in's box around the object, in world axes.</summary>
        public Vector3 size { get; set; } = Vector3.one;

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2) => ignored.Add(Pair(collider1, collider2));

        /// <summary>Whether the segment enters a collider on the mask's layers; the first one it enters is the hit.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            float first = float.MaxValue;
            foreach (var c in Host.colliders.Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0)) {
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                float t = Entry(c, start, end);
                if (t < first) {
                    first = t;
                    hitInfo.collider = c;
                }
            }
            return first <= 1;
        }

        /// <summary>Where along the segment, from 0 to 1, it enters the box; MaxValue when it does not, or starts inside.</summary>
        static float Entry(Collider c, Vector3 start, Vector3 end)
        {
            float enter = float.MinValue, leave = float.MaxValue;
            var centre = c.transform.position;
            for (int i = 0; i < 3; i++) {
                float low = centre[i] - c.size[i] / 2, high = centre[i] + c.size[i] / 2, d = end[i] - start[i];
                if (d == 0) {
                    if (start[i] <= low || start[i] >= high) return float.MaxValue;
                    continue;
                }
                float t1 = (low - start[i]) / d, t2 = (high - start[i]) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter >= 0 && enter <= leave ? enter : float.MaxValue;
        }

        static (Collider, Collider) Pair(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static bool Overlap(Collider a, Vector3 at, Collider b)
        {
            var d = at - b.transform.position;
            var reach = (a.size + b.size) / 2;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }

        /// <summary>Whether the body's box, moved to there, would overlap another object's solid collider.</summary>
        internal static bool Blocked(Collider body, Vector3 at) => Host.colliders.Any(c =>
            c.Live && !c.isTrigger && c.gameObject != body.gameObject && !ignored.Contains(Pair(body, c)) && Overlap(body, at, c));

        /// <summary>
        /// One fixed step: a trigger and another collider that overlap, one of them on an object with a
        /// Rigidbody, send OnTriggerEnter to both objects once, and OnTriggerExit when they part, or
        /// when one of the two is disabled (to the objects that are still active).
        /// </summary>
        internal static void Step()
        {
            var live = Host.colliders.Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (var b in live)
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !ignored.Contains(Pair(a, b))
                        && Overlap(a, a.transform.position, b))
                        now.Add(Pair(a, b));
            var before = touching;
            touching = now;
            foreach (var pair in before.Where(p => !now.Contains(p))) Tell(pair, "OnTriggerExit");
            foreach (var pair in now.Where(p => !before.Contains(p))) Tell(pair, "OnTriggerEnter");
        }

        static void Tell((Collider, Collider) pair, string message)
        {
            Send(pair.Item1, message, pair.Item2);
            Send(pair.Item2, message, pair.Item1);
        }

        static void Send(Collider to, string message, Collider other)
        {
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Host.Send(b, message, other);
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
