/*
 * Decodes the territory raid history reply. Create fills a new message by reading a one-byte flag,
 * a 32-bit fight count and then the list of records, in that fixed order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The territory raid records asked for: which side, the number of fights, and the records.
    /// </summary>
    public class GS2U_QueryTerritoryHistory_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryTerritoryHistory_Ack;
    public bool m_attackOrDefense;
    public uint m_fightCount;
    public List<TerritoryHistoryCell> m_listInfo;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_QueryTerritoryHistory_Ack data = new GS2U_QueryTerritoryHistory_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_QueryTerritoryHistory_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// ReadBoolean takes any nonzero byte as true.
        		m_attackOrDefense = MessageSerializer.Read_Boolean(reader);
        		m_fightCount = MessageSerializer.Read_UInt32(reader);
        		// The list is read last because its length varies. The returned size is 5 bytes
        		// for the flag and count, plus whatever the list reader consumes.
        		m_listInfo = MessageSerializer.ReadList_TerritoryHistoryCell(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
