namespace PelnoTra
{
    /// <summary>
    /// BUFF伤害数据：one tick of a buff's damage or healing on a role.
    /// </summary>
    public class BuffHurtData
    {
        public ulong m_buffUID;
        public uint m_buffID;
        public int m_value;         // HP change of this tick
        public byte m_hpPerent;     // HP percent after it
        public int m_disHpPer;      // change of the HP percent
        public int m_hpPerformance; // change of the shown HP
    }
}
