using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Uses a skill book item on a pet, in place of one of its skills.
    /// </summary>
    public class U2GS_UsePetSkillBook : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UsePetSkillBook;
    public ushort m_petID;
    public ushort m_petSkillId;
    public ushort m_itemid;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_UsePetSkillBook;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt16(writer,m_petID);
        		MessageSerializer.Write_UInt16(writer,m_petSkillId);
        		MessageSerializer.Write_UInt16(writer,m_itemid);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
