using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Game-server login after the login server accepted the account: account id, the identity
    /// key the login server gave, then the protocol version (the same order as
    /// U2GS_ReconnectLoginRequest without the role).
    /// </summary>
    public class U2GS_RequestLogin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestLogin;
    public ulong m_accountID;
    public string m_key = string.Empty;
    public int m_protocolVer;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestLogin;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_accountID);
        		MessageSerializer.Write_String(writer,m_key);
        		MessageSerializer.Write_Int32(writer,m_protocolVer);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
