/*
 * Ties a buff to the UseLifeSkill state. OnBegin asks the owner's state machine to enter that
 * state, passing the skill type as its argument. OnEnd tells the state to leave, but only if it is
 * still the current one.
 */
using Common;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// 生活技能BUFF：while it lasts the role gathers (UseLifeSkill state); the life skill type is
    /// the buff's first parameter.
    /// </summary>
    public class BuffLifeSkill : Buff
    {
        public BuffLifeSkill(BuffInfo aBuff)
            : base(aBuff)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            if (Owner != null && Owner.fsm != null)
            {
                CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
                using (DataWriter writer = cmd.CreateWriter())
                {
                    // The skill type is written as an int, so the state must read it back with
                    // Read<int>(). The writer is closed before the transition is tried.
                    writer.Write((int)m_param[0]);
                }
                Owner.fsm.TryTransTo(EntityState.UseLifeSkill, cmd);
            }
        }

        public override void OnEnd(bool isNormalOver)
        {
            UseLifeSkill state = Owner != null && Owner.fsm != null ? Owner.fsm.GetCurrentState() as UseLifeSkill : null;
            if (state != null)
            {
                state.SetOutState();
            }
            base.OnEnd(isNormalOver);
        }
    }
}
