/*
 * Plays the hit clip once when the host's animation has it, and lasts as long as the skin reports
 * for that clip; entering never fails, even without the clip.
 */
using UnityEngine;
using PelroTo;
using Database;
using Common;
using PelnoTra;

namespace PelnoTra
{
	public class SimpleBeAttacked : TransitionState
	{
		private string m_animName = "hit";
		public SimpleBeAttacked() : base(EntityState.SimpleBeAttacked, EntityState._Begin)
		{
		}

		protected override float GetTransitionTime()
		{
			return m_host.skin.GetClipLength(m_animName);
		}



		protected override void OnDisable()
		{
		}

		protected override bool OnEnable()
		{
			if (m_host.animation.HasClip(m_animName))
			{
				m_host.Play(m_animName, WrapMode.Once, true, 0.2f);
			}

			return true;
		}
	}
}
