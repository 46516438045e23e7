// Stand-in for the Unity engine's 2D physics queries: casts against the active BoxCollider2D objects
// whose layer is in the mask. Boxes are axis-aligned; there are no bodies and no collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal virtual bool Box(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Box(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            Vector2 center = transform.TransformPoint(offset);
            var half = new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            min = center - half; max = center + half;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();

        /// <summary>
        /// The angle argument is ignored, so the cast box always stays axis-aligned, while Unity
        /// turns the box by this angle in degrees.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            Cast(origin, size, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            Cast(origin, size, direction, distance, layerMask).ToArray();

        /// <summary>Sweeps a box (a point when size is zero) from origin along direction; hits sorted by distance.</summary>
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var half = new Vector2(Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f);
            var hits = new List<RaycastHit2D>();
            foreach (var col in Object.FindObjectsOfType<Collider2D>())
            {
                if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                if (!col.Box(out var min, out var max)) continue;
                // The box sweep is a ray against the collider grown by half the cast box.
                var emin = min - half; var emax = max + half;
                float tmin = 0f, tmax = distance;
                if (!Slab(origin.x, dir.x, emin.x, emax.x, ref tmin, ref tmax) || !Slab(origin.y, dir.y, emin.y, emax.y, ref tmin, ref tmax)) continue;
                var at = origin + dir * tmin;
                var point = new Vector2(Mathf.Clamp(at.x, min.x, max.x), Mathf.Clamp(at.y, min.y, max.y));
                // The normal is always the reverse of the cast direction, not the normal of the
                // face struck that Unity reports.
                hits.Add(new RaycastHit2D { collider = col, point = point, distance = tmin, normal = -dir });
            }
            return hits.OrderBy(h => h.distance);
        }

        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }
    }
}
