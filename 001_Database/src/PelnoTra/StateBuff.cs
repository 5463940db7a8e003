namespace PelnoTra
{
    /// <summary>
    /// A buff that holds its role state in the owner's PFSM from its begin to its end.
    /// </summary>
    public class StateBuff : Buff
    {
        protected RoleState m_roleState;

        protected StateBuff(BuffInfo aBuff, RoleState roleState)
            : base(aBuff)
        {
            m_roleState = roleState;
        }

        public override void OnBegin()
        {
            base.OnBegin();
            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.TryTransTo((uint)m_roleState, this);
            }
        }

        public override void OnEnd(bool isNormalOver)
        {
            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.DeleteState((uint)m_roleState);
            }
            base.OnEnd(isNormalOver);
        }
    }
}
