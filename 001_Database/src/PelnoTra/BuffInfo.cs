namespace PelnoTra
{
    /// <summary>
    /// BUFF信息：what the server says of a buff, which a Buff is built from.
    /// </summary>
    public class BuffInfo
    {
        public ulong m_uid;         //BUFF 唯一标示
        public int m_id;            //BUFF id
        public uint m_skillID;      //技能ID
        public uint m_serial;       //技能一次操作唯一ID
        public uint m_level;        //技能等级
        public double m_remainTime; //剩余时间
    }
}
