/*
 * Sends a raid request naming the target role, the territory and the pets to send. Serialize
 * writes them in that order and returns the bytes written.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Raids another player's territory with the pets chosen.
    /// </summary>
    public class U2GS_TerritoryPlunder_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TerritoryPlunder_Request;
    public ulong m_roleID;
    public uint m_territoryID;
    public List<uint> m_listPetID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_TerritoryPlunder_Request;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
        		MessageSerializer.Write_UInt32(writer,m_territoryID);
        		// The pet list goes last, so its length changes only the tail of the message. Its
        		// ids are 32-bit here, while PetTerritoryInfo carries pet ids as UInt16.
        		MessageSerializer.WriteList_UInt32(writer,m_listPetID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
