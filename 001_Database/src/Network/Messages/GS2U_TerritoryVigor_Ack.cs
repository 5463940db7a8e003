/*
 * Decodes the vigor update: Create reads one unsigned 32-bit value through Deserialize.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The player's territory vigor now.
    /// </summary>
    public class GS2U_TerritoryVigor_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TerritoryVigor_Ack;
    public uint m_vigor;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TerritoryVigor_Ack data = new GS2U_TerritoryVigor_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_TerritoryVigor_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_vigor = MessageSerializer.Read_UInt32(reader);
		// Returns 4, the width of the vigor value.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
