/*
 * Holds an entity in a combo-check step until the current skill ends. The skill and command come
 * from user data left on the parent FSM, and a pooled command is returned on exit.
 */
using Common;
using PelroTo.VFX;
using Network.Messages;
using Database;
using PelroTo;

namespace PelnoTra
{
	public class ComboCheck : TransitionState
	{
		private Skill m_skill = null;
		private bool m_isEnd = false;

		public ComboCheck() :
			base(PelroTo.EntityState.ComboCheck, PelroTo.EntityState._Begin)
		{
			// Nothing for now...
		}

		public uint skillInstanceId
		{
			get { return (m_skill != null) ? m_skill.instId : 0; }
		}

		protected override bool OnEnable()
		{
			// The user data is used up: it is cleared from the parent so that a later enable
			// cannot pick up the same skill.
			SKillCmdData userData = GetParent().GetUserData() as SKillCmdData;
			if (userData != null)
			{
				m_skill = userData.m_skill;
				m_cmd = userData.m_cmd;
				m_skill.ResetCurrFsmTime();

				GetParent().SetUserData(null);
				m_isEnd = false;
			}

			if (m_skill == null)
			{
				FinishTransition();
				return false;
			}

			return true;
		}

		protected override bool OnInit(object param)
		{
			return base.OnInit(param);
		}

		protected override void OnDestroy()
		{
			m_skill = null;
		}

		protected override float GetTransitionTime()
		{
			// Stays until OnAnimEvent_ActionEnd or OnExit marks the skill as ended, then allows an
			// immediate transition.
			if (m_isEnd)
				return 0.0f;
			return float.MaxValue;
		}

		protected override void OnDisable()
		{
			m_skill = null;
		}

		protected override void OnExit()
		{
			if (m_skill != null)
			{
				m_skill.OnEnd();
				m_skill = null;
				m_isEnd = true;
			}

			// Only pooled commands go back to the shared pool; m_cmd is cleared either way.
			if (m_cmd != null && m_cmd.isPooled)
				SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);

			m_cmd = null;
		}

		public override void OnAnimEvent_ActionEnd()
		{
			if (m_skill != null)
			{
				m_skill.OnEnd();
				m_isEnd = true;
			}
		}
	}
}
