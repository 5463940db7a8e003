using UnityEngine;

namespace Common
{
	/// <summary>
	/// Shapes on the ground plane and the hit tests between them used by skill target searches
	/// and movement. Angles are in radians.
	/// </summary>
	public static class Math2d
	{
		public struct Circle
		{
			public Vector2 center;
			public float radius;

			public Circle(Vector2 center, float radius)
			{
				this.center = center;
				this.radius = radius;
			}
		}

		public struct LineSegment
		{
			public Vector2 start;
			public Vector2 end;
		}

		/// <summary>
		/// A wedge from center, radius long, spreading halfAngle to each side of direction.
		/// </summary>
		public struct Sector
		{
			public Vector2 center;
			public float radius;
			public Vector2 direction;
			public float halfAngle;

			public Sector(Vector2 center, float radius, Vector2 direction, float halfAngle)
			{
				this.center = center;
				this.radius = radius;
				this.direction = direction.normalized;
				this.halfAngle = halfAngle;
			}
		}

		/// <summary>
		/// A box starting at origin and reaching length along axis, halfWidth to each side of it.
		/// </summary>
		public struct Obb
		{
			public Vector2 origin;
			public Vector2 axis;
			public float halfWidth;
			public float length;

			public Obb(Vector2 origin, Vector2 axis, float halfWidth, float length)
			{
				this.origin = origin;
				this.axis = axis.normalized;
				this.halfWidth = halfWidth;
				this.length = length;
			}
		}

		public static bool CollisionTest(ref Circle a, ref Circle b)
		{
			float reach = a.radius + b.radius;
			return (a.center - b.center).sqrMagnitude <= reach * reach;
		}

		public static bool CollisionTest(ref Sector sector, ref Circle circle)
		{
			Vector2 offset = circle.center - sector.center;
			float distance = offset.magnitude;
			if (distance > sector.radius + circle.radius)
			{
				return false;
			}
			if (distance <= circle.radius)
			{
				return true;
			}
			if (Vector2.Angle(sector.direction, offset) * Mathf.Deg2Rad <= sector.halfAngle)
			{
				return true;
			}
			// Outside the wedge's angle: it can still touch one of the two straight edges.
			float radiusSq = circle.radius * circle.radius;
			Vector2 left = Rotate(sector.direction, sector.halfAngle) * sector.radius;
			Vector2 right = Rotate(sector.direction, -sector.halfAngle) * sector.radius;
			return DistanceSqToSegment(circle.center, sector.center, sector.center + left) <= radiusSq
				|| DistanceSqToSegment(circle.center, sector.center, sector.center + right) <= radiusSq;
		}

		public static bool CollisionTest(Obb box, Circle circle)
		{
			Vector2 offset = circle.center - box.origin;
			Vector2 side = new Vector2(-box.axis.y, box.axis.x);
			float along = Mathf.Clamp(Vector2.Dot(offset, box.axis), 0f, box.length);
			float across = Mathf.Clamp(Vector2.Dot(offset, side), -box.halfWidth, box.halfWidth);
			Vector2 closest = box.origin + box.axis * along + side * across;
			return (circle.center - closest).sqrMagnitude <= circle.radius * circle.radius;
		}

		/// <summary>
		/// Points where the segment crosses the circle's edge, nearest to the segment's start
		/// first; an empty array when it does not.
		/// </summary>
		public static Vector2[] Intersect_LineSegment_Circle(Circle circle, LineSegment segment)
		{
			Vector2 d = segment.end - segment.start;
			Vector2 f = segment.start - circle.center;
			float a = Vector2.Dot(d, d);
			if (a <= 0f)
			{
				return new Vector2[0];
			}
			float b = 2f * Vector2.Dot(f, d);
			float c = Vector2.Dot(f, f) - circle.radius * circle.radius;
			float discriminant = b * b - 4f * a * c;
			if (discriminant < 0f)
			{
				return new Vector2[0];
			}
			float root = Mathf.Sqrt(discriminant);
			float t1 = (-b - root) / (2f * a);
			float t2 = (-b + root) / (2f * a);
			bool hit1 = t1 >= 0f && t1 <= 1f;
			bool hit2 = t2 >= 0f && t2 <= 1f && t2 != t1;
			if (hit1 && hit2)
			{
				return new Vector2[] { segment.start + d * t1, segment.start + d * t2 };
			}
			if (hit1)
			{
				return new Vector2[] { segment.start + d * t1 };
			}
			if (hit2)
			{
				return new Vector2[] { segment.start + d * t2 };
			}
			return new Vector2[0];
		}

		private static Vector2 Rotate(Vector2 v, float radian)
		{
			float cos = Mathf.Cos(radian);
			float sin = Mathf.Sin(radian);
			return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
		}

		private static float DistanceSqToSegment(Vector2 point, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float lengthSq = Vector2.Dot(ab, ab);
			float t = lengthSq > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / lengthSq) : 0f;
			return (point - (a + ab * t)).sqrMagnitude;
		}
	}
}
