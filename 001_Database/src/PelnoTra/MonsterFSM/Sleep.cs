using PelroTo;

namespace PelnoTra.MonsterFSM
{
    /// <summary>
    /// 怪物沉睡状态：a monster put to sleep instead of killed lies still, hidden from selection,
    /// until the server removes it.
    /// </summary>
    public class Sleep : EntityFState
    {
        public Sleep()
            : base(EntityState.Sleep)
        {
        }

        protected override bool OnEnable()
        {
            if (m_host != null)
                m_host.Deselect();
            return true;
        }
    }
}
