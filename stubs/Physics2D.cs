// Stand-in for the engine's 2D physics queries (UnityEngine): circle and box colliders at their
// objects' world positions, point overlaps and ray casts with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
    }

    public class Collider2D : Behaviour
    {
        internal Vector2 Center { get { return transform.position; } }

        internal virtual bool Contains(Vector2 p) { return false; }

        // The distance along a unit ray to this collider, 0 when the ray starts inside, -1 on a miss.
        internal virtual float Hit(Vector2 origin, Vector2 dir) { return -1; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override bool Contains(Vector2 p) { return (p - Center).magnitude <= Radius; }

        internal override float Hit(Vector2 origin, Vector2 dir)
        {
            if (Contains(origin)) return 0;
            Vector2 m = origin - Center;
            float b = m.x * dir.x + m.y * dir.y;
            float c = m.x * m.x + m.y * m.y - Radius * Radius;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }

        internal override bool Contains(Vector2 p)
        {
            Vector2 d = p - Center, h = Half;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
        }

        internal override float Hit(Vector2 origin, Vector2 dir)
        {
            if (Contains(origin)) return 0;
            // Unity's box turns with its object and can sit at an offset; this stub's box stays
            // aligned with the axes and is centred on the object's position.
            Vector2 min = Center - Half, max = Center + Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) return -1; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject go in Host.objects.ToArray())
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled) yield return c;
        }

        /// <summary>Every collider under the point, the lowest z first (then in the order they were made).</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -5)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Contains(point)) found.Add(c);
            return found.OrderBy(c => c.transform.position.z).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -5)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every collider the ray meets within the distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float d = c.Hit(origin, dir);
                if (d >= 0 && d <= distance)
                    hits.Add(new RaycastHit2D { collider = c, distance = d });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
    }
}
