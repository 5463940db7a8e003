using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Invites another player (by role id) onto this player's two-seat pet mount.
    /// </summary>
    public class U2GS_DoublePetMountInvite : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DoublePetMountInvite;
    public ulong m_tarRoleID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_DoublePetMountInvite;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_tarRoleID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
