using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Answer to GS2U_SessionKey: the key just received and the one used until now (empty the
    /// first time).
    /// </summary>
    public class U2GS_SessionKeyAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SessionKeyAck;
    public string m_newKey = string.Empty;
    public string m_oldKey = string.Empty;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_SessionKeyAck;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_String(writer,m_newKey);
        		MessageSerializer.Write_String(writer,m_oldKey);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
