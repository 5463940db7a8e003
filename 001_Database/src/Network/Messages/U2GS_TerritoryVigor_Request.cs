/*
 * Sends a vigor collect request that has no payload, so only the message type identifies it.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Collects the territory vigor (answered by GS2U_TerritoryVigor_Ack).
    /// </summary>
    public class U2GS_TerritoryVigor_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TerritoryVigor_Request;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_TerritoryVigor_Request;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		// Nothing is written, so the position never moves and this always returns 0.
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
