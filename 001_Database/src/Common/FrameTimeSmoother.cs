using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Averages the last few frame times, so one long frame does not make the world jump.
	/// </summary>
	public class FrameTimeSmoother
	{
		private const int Capacity = 5;

		private Queue<float> m_frames = new Queue<float>();
		private float m_sum = 0f;

		public void Add(float deltaTime)
		{
			m_frames.Enqueue(deltaTime);
			m_sum += deltaTime;
			if (m_frames.Count > Capacity)
			{
				m_sum -= m_frames.Dequeue();
			}
		}

		/// <summary>
		/// The average of the frames kept, or 0 when none was added since Clear.
		/// </summary>
		public float Get()
		{
			return m_frames.Count > 0 ? m_sum / m_frames.Count : 0f;
		}

		public void Clear()
		{
			m_frames.Clear();
			m_sum = 0f;
		}
	}
}
