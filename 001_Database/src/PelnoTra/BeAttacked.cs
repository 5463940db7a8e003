/*
 * Plays the hit reaction when the entity is struck and sets the state's length to that clip.
 * OnEnable turns the command's attack-result flags into a clip name and plays it, OnRefresh plays
 * "hit" again, and GetTransitionTime returns the chosen clip's length.
 */
using PelroTo;

namespace PelnoTra
{
    public class BeAttacked : TransitionState
    {
        private string m_animName = string.Empty;

        public BeAttacked() :
            base(EntityState.BeAttacked, EntityState._Begin)
        {
            // Nothing for now...
        }

        protected override float GetTransitionTime()
        {
            return m_host.skin.GetClipLength(m_animName, SkinComponentsType.Count);
        }

        protected override void OnDisable()
        {
            // Nothing for now...
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();

			PlayerBeAttackSound();

			if (m_host.skin.CheckAnimation("hit", SkinComponentsType.Count))
			{
				m_host.Play("hit", UnityEngine.WrapMode.Once, true, 0.2f, 1.0f, 0);
			}
        }

        protected override bool OnEnable()
        {
			// While the player FSM is in the hold or gather state, the state succeeds without
			// reading the command or playing anything, so m_animName keeps its last value.
			if (m_host.pfsm.IsExistState((uint)PlayerState.hold, (uint)PlayerState.gather))
			{
				// 集气和聚气状态不请求受击
				return true;
			}

			m_animName = string.Empty;
            if (m_cmd != null)
            {
                uint result = 0;
                using (DataReader r = m_cmd.CreateReader())
                {
                    result = r.Read<uint>();
                }
                // Hit, dodge, parry and block all map to the same clip; any other result leaves
                // the name empty, and no clip plays.
                if (CombatUtil.HasAttackResultFlag(result, CombatUtil.AttackResultType.Hit))
                {
                    m_animName = "hit";
                }
                else if (CombatUtil.HasAttackResultFlag(result, CombatUtil.AttackResultType.Dodge))
                {
                    m_animName = "hit";
                }
                else if (CombatUtil.HasAttackResultFlag(result, CombatUtil.AttackResultType.Parry))
                {
                    m_animName = "hit";
                }
                else if (CombatUtil.HasAttackResultFlag(result, CombatUtil.AttackResultType.Block))
                {
                    m_animName = "hit";
                }
            }

			PlayerBeAttackSound();

			// At most two tries: first the chosen clip, then "hit" if the skin lacks it. An empty
			// name stops the loop at once.
			for (int trytimes = 0; trytimes < 2; trytimes++)
            {
                if (m_animName == string.Empty)
                    break;
                if (m_host.skin.CheckAnimation(m_animName, SkinComponentsType.Count))
                {
                    m_host.Play(m_animName, UnityEngine.WrapMode.Once, true, 0.2f, 1.0f, 0);
                    break;
                }
                // Falldown and dizzy animation will select "hit"
                m_animName = "hit";
            }

            return true;
        }

		/// <summary>
		/// 播放角色受击声音
		/// </summary>
		private void PlayerBeAttackSound()
		{
		}
	}
}
