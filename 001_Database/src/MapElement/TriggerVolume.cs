/*
 * Trigger shapes built on a Unity collider. Each answers point and bounds tests and draws a yellow
 * wire gizmo. The abstract base stores only the VolumeType, in a public field that the
 * serializer's GetEnumType can map. TriggerBox and TriggerSphere hold their collider privately,
 * take it in the constructor and read it on every test, so the tests need a non-null collider; the
 * gizmo methods check for null.
 */
using System;
using UnityEngine;

namespace MapElement
{
    [Serializable]
    public abstract class TriggerVolume
    {
        public enum VolumeType
        {
            None,
            Box,
            Sphere,
        }

        /// <summary>
        /// Public so that field-based serialization, which writes public instance fields only,
        /// includes it; the volumeType property is read-only.
        /// </summary>
        public VolumeType m_volumeType;

        public VolumeType volumeType
        {
            get { return m_volumeType; }
        }

        public abstract bool Intersect(Vector3 point);
        public abstract bool Intersect(Bounds bounds);

        public abstract Collider GetCollider();

        public virtual void DrawGizmos(Transform transform) { }

        public TriggerVolume(VolumeType type)
        {
            m_volumeType = type;
        }
    }

    [Serializable]
    public class TriggerBox : TriggerVolume
    {
        private BoxCollider m_collider;

        public Bounds bounds
        {
            get { return m_collider.bounds; }
        }

        public override Collider GetCollider()
        {
            return m_collider;
        }

        /// <summary>
        /// Tests against the collider's world-space axis-aligned bounds with inclusive faces. With
        /// min (0,0,0) and max (2,2,2), the point (2,1,1) is inside and (2.1,1,1) is not.
        /// </summary>
        public override bool Intersect(Vector3 point)
        {
            Bounds b = bounds;
            if (point.x < b.min.x) return false;
            if (point.y < b.min.y) return false;
            if (point.z < b.min.z) return false;
            if (point.x > b.max.x) return false;
            if (point.y > b.max.y) return false;
            if (point.z > b.max.z) return false;
            return true;
        }

        /// <summary>
        /// Delegates to Bounds.Intersects, under which boxes that only touch also count as
        /// intersecting.
        /// </summary>
        public override bool Intersect(Bounds bounds)
        {
            return this.bounds.Intersects(bounds);
        }

        public TriggerBox(BoxCollider collider)
            : base(VolumeType.Box)
        {
            m_collider = collider;
        }

        /// <summary>
        /// The center is moved into world space through the given transform, but the size is drawn
        /// as an axis-aligned box without that transform's rotation or scale.
        /// </summary>
        public override void DrawGizmos(Transform transform)
        {
            if (m_collider != null)
            {
                Gizmos.color = Color.yellow;

                var worldCenter = transform.TransformPoint(m_collider.center);
                Gizmos.DrawWireCube(worldCenter, m_collider.size);
            }
        }
    }

    [Serializable]
    public class TriggerSphere : TriggerVolume
    {
        private SphereCollider m_collider;

        public Vector3 center
        {
            get { return m_collider.center; }
        }

        public float radius
        {
            get { return m_collider.radius; }
        }

        public override Collider GetCollider()
        {
            return m_collider;
        }

        /// <summary>
        /// Uses the collider's own transform: the radius is scaled by the largest absolute
        /// lossyScale component, and squared distances are compared. With radius 1 and scale
        /// (2,1,1), r is 2, so a point 1.5 from the world center passes because 2.25 &lt;= 4.
        /// </summary>
        public override bool Intersect(Vector3 point)
        {
            Transform t = m_collider.transform;
            Vector3 s = t.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return (point - t.TransformPoint(center)).sqrMagnitude <= r * r;
        }

        /// <summary>
        /// Uses the collider's local center and unscaled radius. When the two centers coincide, the
        /// direction normalizes to zero and the test passes at once.
        /// </summary>
        public override bool Intersect(Bounds bounds)
        {
            Vector3 dir = center - bounds.center;
            float dist = dir.magnitude;
            dir.Normalize();
            if (dir == Vector3.zero)
            {
                return true;
            }

            // Dividing by the largest absolute component turns the direction into a point on the
            // unit cube's surface; for direction (1,0,0) it stays (1,0,0).
            Vector3 a = new Vector3(Mathf.Abs(dir.x), Mathf.Abs(dir.y), Mathf.Abs(dir.z));
            if (a.x >= a.y && a.x >= a.z)
            {
                dir = dir / a.x;
            }
            else if (a.y >= a.x && a.y >= a.z)
            {
                dir = dir / a.y;
            }
            else
            {
                dir = dir / a.z;
            }

            // Scaling that point by half the extents gives the reach added to the radius. For a
            // sphere center (3,0,0), bounds center at the origin and extents (2,2,2): dist is 3,
            // the reach is 1, so the test passes only when the radius is at least 2.
            Vector3 extent = bounds.extents * 0.5f;
            dir.x *= extent.x;
            dir.y *= extent.y;
            dir.z *= extent.z;

            return dist <= radius + dir.magnitude;
        }

        public TriggerSphere(SphereCollider collider)
            : base(VolumeType.Sphere)
        {
            m_collider = collider;
        }

        public override void DrawGizmos(Transform transform)
        {
            if (m_collider != null)
            {
                Gizmos.color = Color.yellow;

                var worldCenter = transform.TransformPoint(m_collider.center);
                Gizmos.DrawWireSphere(worldCenter, m_collider.radius);
            }
        }
    }
}
