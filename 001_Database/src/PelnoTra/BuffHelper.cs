/*
 * Buff subclasses that add actions to the base hooks: one only calls the base start, one holds the
 * owner in the Blur state while active, and one makes the local player cast a skill on start.
 */
namespace PelnoTra
{
	public class BuffAbsorbHurt : Buff
	{
		public BuffAbsorbHurt(BuffInfo aBuff)
			: base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
		}
	}

	public class BuffBlur : Buff
	{
		public BuffBlur(BuffInfo aBuff)
			: base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			if (Owner != null && Owner.pfsm != null)
			{
				Owner.pfsm.TryTransTo((uint)RoleState.Blur);
			}
		}

		public override void OnEnd(bool isNormalOver)
		{
			if (Owner != null && Owner.pfsm != null)
			{
				// The state is removed before the base end stops effects and signals deletion.
				Owner.pfsm.DeleteState((uint)RoleState.Blur);
			}
			base.OnEnd(isNormalOver);
		}
	}

	public class BuffCallSkill : Buff
	{
		public BuffCallSkill(BuffInfo aBuff)
			: base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			if (Owner.IsLocalPlayer())
			{
				LocalPlayer player = Owner as LocalPlayer;
				if (player != null)
				{
					// m_param[0] holds the id of the skill to cast.
					player.skills.UseSkill((uint)m_param[0], false);
				}
			}
		}
	}
}
