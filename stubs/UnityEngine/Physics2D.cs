// Stand-in for the Unity engine's 2D physics: box, circle and polygon colliders, layers, rays and
// point queries, and the rigidbody's settings (no dynamics are simulated).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public float gravityScale = 1;
        /// <summary>
        /// The force is ignored here, whereas in Unity it changes the body's velocity at the next
        /// physics step.
        /// </summary>
        public void AddForce(Vector2 force) { }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // Tests a point given in the collider's local space.
        internal abstract bool ContainsLocal(Vector2 p);
        internal abstract IEnumerable<Vector2> LocalCorners();

        public bool OverlapPoint(Vector2 point) { return ContainsLocal(transform.InverseTransformPoint(point)); }

        internal Rect Bounds()
        {
            Vector3[] world = LocalCorners().Select(p => transform.TransformPoint(p)).ToArray();
            float x0 = world.Min(p => p.x), y0 = world.Min(p => p.y);
            return new Rect(x0, y0, world.Max(p => p.x) - x0, world.Max(p => p.y) - y0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool ContainsLocal(Vector2 p)
        {
            return Math.Abs(p.x - offset.x) <= size.x / 2 && Math.Abs(p.y - offset.y) <= size.y / 2;
        }
        internal override IEnumerable<Vector2> LocalCorners()
        {
            yield return offset - size / 2;
            yield return offset + size / 2;
            yield return offset + new Vector2(size.x, -size.y) / 2;
            yield return offset + new Vector2(-size.x, size.y) / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool ContainsLocal(Vector2 p) { return Vector2.Distance(p, offset) <= radius; }
        internal override IEnumerable<Vector2> LocalCorners()
        {
            yield return offset - new Vector2(radius, radius);
            yield return offset + new Vector2(radius, radius);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i] + offset, b = points[j] + offset;
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
        internal override IEnumerable<Vector2> LocalCorners() { return points.Select(p => p + offset); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float Step = 0.005f;

        internal static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider2D col = c as Collider2D;
                    if (col == null || col.destroyed || !col.enabled) continue;
                    Rigidbody2D body = col.attachedRigidbody;
                    if (body == null || body.simulated) yield return col;
                }
            }
        }

        static IEnumerable<Collider2D> At(Vector2 point, int layerMask)
        {
            return Colliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point));
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) { return At(point, DefaultRaycastLayers).ToArray(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }

        // A ray that starts inside a shape hits it at distance 0; a zero direction is a point query.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            // Unity casts to any distance, but here the ray stops at 100 units and is probed every
            // Step, so a shape beyond that or thinner than a step can be missed, and the hit point
            // and distance fall on the step grid rather than on the exact edge.
            float length = dir == Vector2.zero ? 0 : Math.Min(distance, 100f);
            List<Collider2D> candidates = Colliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0).ToList();
            for (float t = 0; t <= length; t += Step)
            {
                Vector2 p = origin + dir * t;
                Collider2D hit = candidates.FirstOrDefault(c => c.OverlapPoint(p));
                if (hit != null) return new RaycastHit2D { collider = hit, point = p, distance = t };
            }
            return new RaycastHit2D();
        }
    }
}
