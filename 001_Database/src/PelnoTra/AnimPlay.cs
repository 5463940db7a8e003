/*
 * Plays one animation clip named by the state's command and times the state's exit to that clip.
 * OnEnable reads the clip settings and plays the clip, GetTransitionTime works out how long to
 * stay, and OnDisable drops the settings.
 */
using PelroTo;

namespace PelnoTra
{
	public class AnimPlay : TransitionState
	{
		private AnimationDefine m_animDef = null;

		public AnimPlay() :
			base(EntityState.AnimPlay, EntityState._Begin)
		{
			// Nothing for now...
		}

		protected override bool OnEnable()
		{
			if (m_cmd != null)
			{
				m_animDef = new AnimationDefine();

				// Fields are read in a fixed order (name, loop flag, speed), so whatever writes
				// the command must use the same order.
				using (DataReader r = m_cmd.CreateReader())
				{
					m_animDef.name = r.Read<string>();

					bool loop = r.Read<bool>();

					m_animDef.wrapMode = (loop ? UnityEngine.WrapMode.Loop : UnityEngine.WrapMode.Once);
					m_animDef.speed = r.Read<float>();
					m_animDef.isCrossFade = true;
					m_animDef.crossFadeTime = 0.1f;
				}
			}

			// If there is no command, m_animDef is still null at this point and there is nothing to play.
			if (m_animDef == null)
				return false;

			var clipState = m_host.animation.GetAnimationState(m_animDef.name);
			return m_host.skin.Play(m_animDef.name, m_animDef.wrapMode, (m_animDef.isCrossFade || m_host.animation.IsPlaying()), m_animDef.crossFadeTime, m_animDef.speed, 0);
		}

		protected override float GetTransitionTime()
		{
			if (m_animDef != null)
				return (m_host.skin.GetClipLength(m_animDef.name, SkinComponentsType.Count) - m_animDef.crossFadeTime);

			return 0;
		}

		protected override void OnDisable()
		{
			m_animDef = null;
		}
	}

}
