using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Another player asks to ride with this one on a two-seat pet mount: who asks, their name and
    /// the pet. CombatUtil.ReceiveMount answers it with U2GS_DoublePetMountInviteAck.
    /// </summary>
    public class GS2U_DoublePetMountInvite : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DoublePetMountInvite;
    public ulong m_srcRoleID;
    public string m_srcName = string.Empty;
    public ushort m_petID;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_DoublePetMountInvite data = new GS2U_DoublePetMountInvite();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_DoublePetMountInvite;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_srcRoleID = MessageSerializer.Read_UInt64(reader);
        		m_srcName = MessageSerializer.Read_String(reader);
        		m_petID = MessageSerializer.Read_UInt16(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
