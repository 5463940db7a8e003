using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The game server's new session key. NetPacker answers it with U2GS_SessionKeyAck and from
    /// then on XORs the packet bodies with the key's UTF-8 bytes.
    /// </summary>
    public class GS2U_SessionKey : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SessionKey;
    public string m_key = string.Empty;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_SessionKey data = new GS2U_SessionKey();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_SessionKey;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_key = MessageSerializer.Read_String(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
