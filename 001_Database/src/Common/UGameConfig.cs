using UnityEngine;

namespace Common
{
	/// <summary>
	/// Tuning values for effects (camera shake, monster hit shake and blink, fading, the dying
	/// effect), set on the component; the defaults below hold until a scene or prefab sets
	/// others. Camera-shake waves named by the shake table are looked up by index in the wave
	/// arrays.
	/// </summary>
	public class UGameConfig : UniSingleton<UGameConfig>
	{
		public float m_cameraShakeTime = 0.3f;
		public AnimationCurve m_cameraShakeCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		public float m_cameraShakeCurveTime = 0.1f;
		public float m_cameraShakePower = 0.2f;

		public AnimationCurve[] m_waveCurves = new AnimationCurve[0];
		public float[] m_waveCurveTimes = new float[0];

		public AnimationCurve m_monsterBlinkCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		public float m_monsterBlinkTime = 0.2f;
		public float m_monsterBlinkPower = 1f;

		public AnimationCurve m_monserShakeCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		public float m_monsterShakeTime = 0.2f;
		public float m_monsterShakePower = 0.1f;

		public float m_monsterFadeInTime = 0.5f;

		public AnimationCurve m_dyingEffectCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public float m_dyingEffectTime = 1f;
		public float m_dyingEffectPower = 1f;

		/// <summary>
		/// The curve of a wave, or null when no curve is set for it.
		/// </summary>
		public AnimationCurve GetCurve(int wave)
		{
			if (m_waveCurves == null || wave < 0 || wave >= m_waveCurves.Length)
			{
				return null;
			}
			return m_waveCurves[wave];
		}

		public float GetCurveTime(int wave)
		{
			if (m_waveCurveTimes == null || wave < 0 || wave >= m_waveCurveTimes.Length)
			{
				return m_cameraShakeCurveTime;
			}
			return m_waveCurveTimes[wave];
		}
	}
}
