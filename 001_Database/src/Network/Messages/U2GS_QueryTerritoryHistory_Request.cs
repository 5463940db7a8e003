using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks for the territory raid records: true for the raids this player made, false for the raids
    /// on this player.
    /// </summary>
    public class U2GS_QueryTerritoryHistory_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTerritoryHistory_Request;
    public bool m_attackOrDefense;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_QueryTerritoryHistory_Request;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Boolean(writer,m_attackOrDefense);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
