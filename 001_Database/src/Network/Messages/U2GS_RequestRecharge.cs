using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Asks the game server to credit a payment: the client id, the order, its access token and
    /// extra arguments.
    /// </summary>
    public class U2GS_RequestRecharge : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestRecharge;
    public string m_selrifenCilentID = string.Empty;
    public string m_selrifenOrderID = string.Empty;
    public string m_selrifenAccessToken = string.Empty;
    public string m_extArgs = string.Empty;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestRecharge;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_String(writer,m_selrifenCilentID);
        		MessageSerializer.Write_String(writer,m_selrifenOrderID);
        		MessageSerializer.Write_String(writer,m_selrifenAccessToken);
        		MessageSerializer.Write_String(writer,m_extArgs);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
