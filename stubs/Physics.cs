// Stand-in for Unity's physics: colliders with world bounds, casts and trigger messages. Every
// collider is a box, a point or an upright segment, rounded by a radius.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal abstract (Vector3 min, Vector3 max, float radius) Shape();
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            // The size is used unscaled and unrotated, giving an axis-aligned box, whereas Unity's
            // box turns and scales with its transform.
            return (c - size / 2, c + size / 2, 0);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            // The radius is not scaled by the transform, unlike Unity.
            return (c, c, radius);
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override (Vector3, Vector3, float) Shape()
        {
            Vector3 c = transform.TransformPoint(center), half = Vector3.up * Math.Max(0, height / 2 - radius);
            return (c - half, c + half, radius);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Only Ground and Rocks are known, at fixed layers 8 and 9, while Unity reads layer names
        /// from the project settings; other names give -1 as in Unity.
        /// </summary>
        public static int NameToLayer(string name) => name == "Ground" ? 8 : name == "Rocks" ? 9 : -1;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();

        static bool Overlap(Collider a, Collider b)
        {
            var (amin, amax, ar) = a.Shape();
            var (bmin, bmax, br) = b.Shape();
            float gx = Math.Max(0, Math.Max(amin.x - bmax.x, bmin.x - amax.x));
            float gy = Math.Max(0, Math.Max(amin.y - bmax.y, bmin.y - amax.y));
            float gz = Math.Max(0, Math.Max(amin.z - bmax.z, bmin.z - amax.z));
            return gx * gx + gy * gy + gz * gz <= (ar + br) * (ar + br);
        }

        /// Runs after FixedUpdate: new overlapping pairs with a trigger enter, parted ones exit.
        /// A pair whose collider was disabled or deactivated is dropped with no exit.
        internal static void Simulate()
        {
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !pairs.Contains(p)).ToList()) Tell(a, b, "OnTriggerEnter");
            foreach (var (a, b) in pairs.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Tell(a, b, "OnTriggerExit");
            pairs = now;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (Behaviour m in a.gameObject.components.OfType<Behaviour>().ToList()) Engine.Send(m, message, b);
            foreach (Behaviour m in b.gameObject.components.OfType<Behaviour>().ToList()) Engine.Send(m, message, a);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hit = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                var (min, max, r) = c.Shape();
                // The shape is grown into a box by both radii, so spheres and capsule ends are hit
                // as if square-cornered, whereas Unity casts against the true rounded shapes.
                Vector3 grow = Vector3.one * (r + radius);
                if (!Slab(origin, direction, min - grow, max + grow, out float t) || t > best) continue;
                best = t;
                Vector3 at = origin + direction * t;
                Vector3 closest = new Vector3(Math.Clamp(at.x, min.x, max.x), Math.Clamp(at.y, min.y, max.y), Math.Clamp(at.z, min.z, max.z));
                Vector3 normal = (at - closest).normalized;
                if (normal == Vector3.zero) normal = -direction;
                hit = new RaycastHit { point = closest + normal * r, normal = normal, distance = t, collider = c };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query) =>
            SphereCast(origin, 0, direction, out hit, maxDistance, layerMask, query);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) =>
            Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask, QueryTriggerInteraction.UseGlobal);

        /// Ray against a box: the distance where it enters, if it starts outside and enters.
        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
        {
            enter = 0;
            float exit = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            bool outside = false;
            for (int i = 0; i < 3; i++)
            {
                if (oo[i] < lo[i] || oo[i] > hi[i]) outside = true;
                if (Math.Abs(dd[i]) < 1e-9f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return outside && enter <= exit;
        }
    }
}
