using UnityEngine;

namespace Common
{
	/// <summary>
	/// Math for the ground plane: world positions (x, y, z) map to 2D (x, z), angles are in
	/// radians and yaw is measured from +z toward +x.
	/// </summary>
	public static class MathLib
	{
		public const float Ninety = Mathf.PI * 0.5f;

		private const float TwoPI = Mathf.PI * 2f;

		public static Vector2 ToVector2_XOZ(this Vector3 v)
		{
			return new Vector2(v.x, v.z);
		}

		public static Vector2 ToVector2_XOZ(ref Vector3 v)
		{
			return new Vector2(v.x, v.z);
		}

		/// <summary>
		/// The point on the ground (y = 0) under a 2D position.
		/// </summary>
		public static Vector3 ToVector3_XOZ(ref Vector2 v)
		{
			return new Vector3(v.x, 0f, v.y);
		}

		public static float FastAbs(float value)
		{
			return value < 0f ? -value : value;
		}

		public static float FastSqrt2(float value)
		{
			return Mathf.Sqrt(value);
		}

		/// <summary>
		/// The same angle within [0, 2π).
		/// </summary>
		public static float NormalizeRadian(float radian)
		{
			radian %= TwoPI;
			if (radian < 0f)
			{
				radian += TwoPI;
			}
			return radian;
		}

		/// <summary>
		/// current / full within 0 and 1; 0 when full is not above 0.
		/// </summary>
		public static float CalculateRatio(float current, float full)
		{
			if (full <= 0f)
			{
				return 0f;
			}
			return Mathf.Clamp01(current / full);
		}

		public static float VectorDot(ref Vector2 a, ref Vector2 b)
		{
			return a.x * b.x + a.y * b.y;
		}

		public static float VectorDot(ref Vector3 a, ref Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static float GetDistance(Vector2 a, Vector2 b)
		{
			return Mathf.Sqrt(GetDistanceSq(ref a, ref b));
		}

		public static float GetDistance(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b);
		}

		public static float GetDistance(ref Vector2 a, ref Vector2 b)
		{
			return Mathf.Sqrt(GetDistanceSq(ref a, ref b));
		}

		public static float GetDistance(ref Vector3 a, ref Vector3 b)
		{
			return Vector3.Distance(a, b);
		}

		public static float GetDistanceSq(Vector2 a, Vector2 b)
		{
			return GetDistanceSq(ref a, ref b);
		}

		public static float GetDistanceSq(ref Vector2 a, ref Vector2 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return dx * dx + dy * dy;
		}

		/// <summary>
		/// Squared distance on the ground, height left out.
		/// </summary>
		public static float GetDistanceSq_XOZ(ref Vector3 a, ref Vector3 b)
		{
			float dx = a.x - b.x;
			float dz = a.z - b.z;
			return dx * dx + dz * dz;
		}

		/// <summary>
		/// Unit direction from one point to another; zero when they coincide.
		/// </summary>
		public static Vector2 GetDirection(Vector2 from, Vector2 to)
		{
			Vector2 dir = to - from;
			float length = Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
			return length > 0f ? dir / length : Vector2.zero;
		}

		/// <summary>
		/// Yaw of a direction: 0 along +z, π/2 along +x.
		/// </summary>
		public static float CalculateYaw(Vector3 dir)
		{
			return Mathf.Atan2(dir.x, dir.z);
		}

		/// <summary>
		/// A unit vector in a random direction on the ground plane.
		/// </summary>
		public static Vector3 RandomVector3()
		{
			float yaw = Random.Range(0f, TwoPI);
			return new Vector3(Mathf.Sin(yaw), 0f, Mathf.Cos(yaw));
		}
	}
}
