using UnityEngine;

namespace Common
{
	/// <summary>
	/// Easing curves (as iTween names them), a flight along them and the colour tag of a notice
	/// text.
	/// </summary>
	public static class EasyMath
	{
		public static float easeInQuad(float start, float end, float value)
		{
			end -= start;
			return end * value * value + start;
		}

		public static float easeOutQuad(float start, float end, float value)
		{
			end -= start;
			return -end * value * (value - 2) + start;
		}

		public static float easeInCubic(float start, float end, float value)
		{
			end -= start;
			return end * value * value * value + start;
		}

		public static float easeOutCubic(float start, float end, float value)
		{
			value--;
			end -= start;
			return end * (value * value * value + 1) + start;
		}

		/// <summary>
		/// The text shown in the colour given as a 0xRRGGBB number: "[rrggbb]text[-]".
		/// </summary>
		public static string DecodeUInt32ToString(string text, int color)
		{
			return "[" + ((uint)color & 0xFFFFFF).ToString("x6") + "]" + text + "[-]";
		}

		/// <summary>
		/// A flight from a start to a target in a set time: across the ground it follows one
		/// easing curve, in height another; its scale goes from one size to another meanwhile.
		/// </summary>
		public class ComplexCurve
		{
			public enum iTweenType
			{
				linear,
				easeOut,
				easeOutQuad,
				easeInQuad,
				easeInCubic,
			}

			private float m_totalCurveTime;
			private float m_elapsedTime = 0f;
			private Vector3 m_startPos;
			private Vector3 m_targetPos;
			private iTweenType m_groundType;
			private iTweenType m_heightType;
			private float m_startScale = 1f;
			private float m_endScale = 1f;

			public ComplexCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, iTweenType groundType, iTweenType heightType)
			{
				m_totalCurveTime = totalCurveTime;
				m_startPos = startPos;
				m_targetPos = targetPos;
				m_groundType = groundType;
				m_heightType = heightType;
			}

			/// <summary>
			/// Aims the rest of the flight at a new target, from startPos when given.
			/// </summary>
			public void ResetTargetVector(Vector3 targetPos, Vector3? startPos)
			{
				if (startPos != null)
				{
					m_startPos = (Vector3)startPos;
				}
				m_targetPos = targetPos;
			}

			public void ResetScale(float startScale, float endScale)
			{
				m_startScale = startScale;
				m_endScale = endScale;
			}

			/// <summary>
			/// The scale at the time reached so far.
			/// </summary>
			public float UpdateScale()
			{
				return Mathf.Lerp(m_startScale, m_endScale, m_totalCurveTime > 0f ? m_elapsedTime / m_totalCurveTime : 1f);
			}

			/// <summary>
			/// null once the flight time is over (the target is reached).
			/// </summary>
			public Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
			{
				if (deltaTime + m_elapsedTime >= m_totalCurveTime)
				{
					return null;
				}
				m_elapsedTime += deltaTime;
				float t = m_elapsedTime / m_totalCurveTime;
				float ground = Ease(m_groundType, t);
				return new Vector3(
					Mathf.Lerp(m_startPos.x, m_targetPos.x, ground),
					Mathf.Lerp(m_startPos.y, m_targetPos.y, Ease(m_heightType, t)),
					Mathf.Lerp(m_startPos.z, m_targetPos.z, ground));
			}

			private static float Ease(iTweenType type, float t)
			{
				switch (type)
				{
					case iTweenType.easeOut:
						return easeOutCubic(0f, 1f, t);
					case iTweenType.easeOutQuad:
						return easeOutQuad(0f, 1f, t);
					case iTweenType.easeInQuad:
						return easeInQuad(0f, 1f, t);
					case iTweenType.easeInCubic:
						return easeInCubic(0f, 1f, t);
					default:
						return t;
				}
			}
		}
	}
}
