namespace Common
{
	public static class MathEx
	{
		/// <summary>
		/// A value moving toward its destination at a constant speed (units per second), one
		/// Update at a time; it stops exactly on the destination.
		/// </summary>
		public class Interpolator_Linear
		{
			private float m_cur = 0f;
			private float m_dest = 0f;
			private float m_speed = 0f;

			public void SetSpeed(float speed) { m_speed = speed; }
			public float GetSpeed() { return m_speed; }

			public float Get() { return m_cur; }
			public float GetDest() { return m_dest; }

			public void SetCur(float value) { m_cur = value; }
			public void SetDest(float value) { m_dest = value; }

			/// <summary>
			/// Jumps to value and stays there.
			/// </summary>
			public void Set(float value)
			{
				m_cur = value;
				m_dest = value;
			}

			public void Update(float elapsedTime)
			{
				float step = m_speed * elapsedTime;
				float gap = m_dest - m_cur;
				if (gap > step)
				{
					m_cur += step;
				}
				else if (gap < -step)
				{
					m_cur -= step;
				}
				else
				{
					m_cur = m_dest;
				}
			}
		}
	}
}
