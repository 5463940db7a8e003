/*
 * Sends the player's answer to a double-pet-mount invite: the inviter's role id, then the agree
 * byte. The message is only serialized here. GetId returns the same type as the ID constant, so
 * both name one message.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Answer to GS2U_DoublePetMountInvite: the inviting role and 1 for yes, 0 for no.
    /// </summary>
    public class U2GS_DoublePetMountInviteAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DoublePetMountInviteAck;
    public ulong m_srcRoleID;
    public byte m_agree;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_DoublePetMountInviteAck;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_srcRoleID);
        		MessageSerializer.Write_Byte(writer,m_agree);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
