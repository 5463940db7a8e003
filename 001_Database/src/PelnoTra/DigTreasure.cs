/*
 * Runs a dig read bar for a treasure item. The command names the item, and when the bar fills, one
 * of that item is used and the entity returns to Idle.
 */
using Database;
using Network.Messages;
using PelroTo;

namespace PelnoTra
{
    public class DigTreasure : ReadBar
    {
        public DigTreasure() : base(PelroTo.EntityState.DigTreasure, PelroTo.EntityState._Begin)
        {
            // The label is loaded into a static field that every instance shares.
            DigStr = Locale.TextManager.GetText_S(Locale.TextDef.common_digStr);
        }

        protected override void SetReadBarStr()
        {
            m_readBarStr = DigStr;
        }

        protected override void SetParmas()
        {
            using (DataReader r = m_cmd.CreateReader())
            {
                m_uid = r.Read<ulong>();
            }
        }

        ulong m_uid = 0;

        protected override uint CheckTransImp(float _dt)
        {
            if (m_readTime >= m_maxReadTime)
            {
                U2GS_UseItem pak = new U2GS_UseItem();
                pak.m_itemUID = m_uid;
                pak.m_useNum = 1;
                Network.Networker.Instance.SendMessage(pak);
                return (uint)PelroTo.EntityState.Idle;
            }
            return (uint)PelroTo.EntityState.DigTreasure;
        }
        static string DigStr = string.Empty;
    }
}
