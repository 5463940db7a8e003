using UnityEngine;

namespace Common
{
	/// <summary>
	/// Frames per second over the last half second, counted by Update once a frame.
	/// </summary>
	public static class FPSCounter
	{
		private const float Interval = 0.5f;

		private static int s_frames = 0;
		private static float s_elapsed = 0f;

		public static float fps = 0f;

		public static void Update()
		{
			s_frames++;
			s_elapsed += Time.unscaledDeltaTime;
			if (s_elapsed >= Interval)
			{
				fps = s_frames / s_elapsed;
				s_frames = 0;
				s_elapsed = 0f;
			}
		}
	}
}
