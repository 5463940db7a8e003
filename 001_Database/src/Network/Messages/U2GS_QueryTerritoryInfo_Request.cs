using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks for the player's pet territories; m_isOpenPanel comes back in the answer and tells
    /// whether to open the territory panel.
    /// </summary>
    public class U2GS_QueryTerritoryInfo_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTerritoryInfo_Request;
    public bool m_isOpenPanel;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_QueryTerritoryInfo_Request;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Boolean(writer,m_isOpenPanel);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
