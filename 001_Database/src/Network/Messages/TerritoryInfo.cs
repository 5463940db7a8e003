using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One pet territory: its number, the reward table row and the two reward counts, when its
    /// search and its exploit end, when it was last refreshed and until when it is protected from
    /// raids (server seconds; 0: not protected).
    /// </summary>
    public class TerritoryInfo : SerializeAble
    {
    public uint m_territoryID;
    public uint m_cfgReward;
    public uint m_rewardCount1;
    public uint m_rewardCount2;
    public uint m_timeSearch;
    public uint m_timeEnd;
    public uint m_timeFresh;
    public uint m_timeSafe;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_territoryID);
        		MessageSerializer.Write_UInt32(writer,m_cfgReward);
        		MessageSerializer.Write_UInt32(writer,m_rewardCount1);
        		MessageSerializer.Write_UInt32(writer,m_rewardCount2);
        		MessageSerializer.Write_UInt32(writer,m_timeSearch);
        		MessageSerializer.Write_UInt32(writer,m_timeEnd);
        		MessageSerializer.Write_UInt32(writer,m_timeFresh);
        		MessageSerializer.Write_UInt32(writer,m_timeSafe);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_territoryID = MessageSerializer.Read_UInt32(reader);
        		m_cfgReward = MessageSerializer.Read_UInt32(reader);
        		m_rewardCount1 = MessageSerializer.Read_UInt32(reader);
        		m_rewardCount2 = MessageSerializer.Read_UInt32(reader);
        		m_timeSearch = MessageSerializer.Read_UInt32(reader);
        		m_timeEnd = MessageSerializer.Read_UInt32(reader);
        		m_timeFresh = MessageSerializer.Read_UInt32(reader);
        		m_timeSafe = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
