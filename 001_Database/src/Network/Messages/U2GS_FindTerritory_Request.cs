using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks for a pet territory to raid: the one of the given role (0 when a search names none).
    /// </summary>
    public class U2GS_FindTerritory_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FindTerritory_Request;
    public ulong m_roleID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_FindTerritory_Request;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
