/*
 * Decodes a raid result. Create fills a new message by reading the reward row id and then two
 * counts, all unsigned 32-bit, in that order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The result of a raid: the reward table row and the two reward counts (both 0: lost).
    /// </summary>
    public class GS2U_TerritoryPlunder_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TerritoryPlunder_Ack;
    public uint m_cfgReward;
    public uint m_count1;
    public uint m_count2;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TerritoryPlunder_Ack data = new GS2U_TerritoryPlunder_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_TerritoryPlunder_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_cfgReward = MessageSerializer.Read_UInt32(reader);
        		m_count1 = MessageSerializer.Read_UInt32(reader);
        		m_count2 = MessageSerializer.Read_UInt32(reader);
		// Three 4-byte values make 12 bytes in all, which is what this returns when the stream
		// holds them.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
