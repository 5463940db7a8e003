/*
 * Decodes the skill book result. Create reads four unsigned 16-bit values: the pet id, the
 * replaced skill, the new skill and the new skill's level.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The skill a skill book replaced on a pet, and the new skill and its level.
    /// </summary>
    public class GS2U_UsePetSkillBook : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UsePetSkillBook;
    public ushort m_petID;
    public ushort m_oldSkillId;
    public ushort m_newSkillId;
    public ushort m_newSkillLevel;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_UsePetSkillBook data = new GS2U_UsePetSkillBook();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_UsePetSkillBook;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_petID = MessageSerializer.Read_UInt16(reader);
        		m_oldSkillId = MessageSerializer.Read_UInt16(reader);
        		m_newSkillId = MessageSerializer.Read_UInt16(reader);
        		m_newSkillLevel = MessageSerializer.Read_UInt16(reader);
		// Four 2-byte fields give a returned size of 8. The read order must match the order in
		// which the server writes the fields.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
