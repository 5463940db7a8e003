/*
 * Moves one raid record as seven fields in a fixed order: role id, name, time, territory, reward
 * row, then the two counts. Serialize and Deserialize mirror each other field for field. Each
 * returns the bytes the stream moved, which vary with the name's length.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One territory raid record: the other player, when, which territory, and the reward table row
    /// and the two reward counts.
    /// </summary>
    public class TerritoryHistoryCell : SerializeAble
    {
    public ulong m_roleID;
    /// <summary>
    /// Starts as an empty string rather than null, so a record built in code has a name to write
    /// even if none is set.
    /// </summary>
    public string m_roleName = string.Empty;
    public uint m_time;
    public uint m_territoryID;
    public uint m_cfgReward;
    public uint m_count1;
    public uint m_count2;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
        		MessageSerializer.Write_String(writer,m_roleName);
        		MessageSerializer.Write_UInt32(writer,m_time);
        		MessageSerializer.Write_UInt32(writer,m_territoryID);
        		MessageSerializer.Write_UInt32(writer,m_cfgReward);
        		MessageSerializer.Write_UInt32(writer,m_count1);
        		MessageSerializer.Write_UInt32(writer,m_count2);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_roleID = MessageSerializer.Read_UInt64(reader);
        		// The name is the only variable-length field, so every field after it is read from
        		// wherever the name ends.
        		m_roleName = MessageSerializer.Read_String(reader);
        		m_time = MessageSerializer.Read_UInt32(reader);
        		m_territoryID = MessageSerializer.Read_UInt32(reader);
        		m_cfgReward = MessageSerializer.Read_UInt32(reader);
        		m_count1 = MessageSerializer.Read_UInt32(reader);
        		m_count2 = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
