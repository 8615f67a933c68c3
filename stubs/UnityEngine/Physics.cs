// Stand-in for the Unity engine's 2D physics: colliders with bounds, Rigidbody2D as state plus
// forces (no simulation), casts that hit enabled colliders on the masked layers whose bounds
// overlap the swept shape's bounds, and the contact data the host hands to the scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public bool simulated = true;
        public float mass = 1f;
        public float gravityScale = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic || !simulated) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        /// <summary>
        /// In this stub the position is ignored and the call is the same as AddForce, so no spin
        /// results, whereas Unity also applies torque when the point is off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);
        public void WakeUp() { }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        protected static Bounds Around(IEnumerable<Vector2> points, float z)
        {
            var list = points.ToList();
            float minX = list.Min(p => p.x), maxX = list.Max(p => p.x), minY = list.Min(p => p.y), maxY = list.Max(p => p.y);
            return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, z), new Vector3(maxX - minX, maxY - minY, 0));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public override Bounds bounds
            => points.Length == 0 ? new Bounds(transform.position, Vector3.zero)
                : Around(points.Select(p => (Vector2)transform.TransformPoint(p)), transform.position.z);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(transform.position, new Vector3(2 * r, 2 * r, 0));
            }
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 relativeVelocity { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public Vector2 relativeVelocity { get; set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>Nothing is simulated, so there are no collisions to ignore.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = -5, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, new Vector2(radius, radius), direction, distance, layerMask);

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = -5, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            float a = angle * Mathf.Deg2Rad, c = Math.Abs(Mathf.Cos(a)), s = Math.Abs(Mathf.Sin(a));
            return Cast(origin, new Vector2(size.x * c + size.y * s, size.x * s + size.y * c) * 0.5f, direction, distance, layerMask);
        }

        /// <summary>
        /// Unlike Unity, a hit here is any enabled collider whose bounds overlap the box around the
        /// whole sweep. Hits come in scene order rather than by distance, and point, normal and
        /// distance are left unset. The minDepth and maxDepth arguments are ignored.
        /// </summary>
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction.normalized * (float.IsInfinity(distance) ? 1e6f : distance);
            float minX = Math.Min(origin.x, end.x) - half.x, maxX = Math.Max(origin.x, end.x) + half.x;
            float minY = Math.Min(origin.y, end.y) - half.y, maxY = Math.Max(origin.y, end.y) + half.y;
            return Engine.objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components.OfType<Collider2D>())
                .Where(col => col.enabled && !col.destroyed)
                .Where(col =>
                {
                    Bounds b = col.bounds;
                    return b.min.x <= maxX && b.max.x >= minX && b.min.y <= maxY && b.max.y >= minY;
                })
                .Select(col => new RaycastHit2D { collider = col }).ToArray();
        }
    }
}
