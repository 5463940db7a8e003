/*
 * Decodes the reply naming the pet that was reset: Create reads one unsigned 16-bit pet id through
 * Deserialize.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The pet that was reset.
    /// </summary>
    public class GS2U_ResetPetAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResetPetAck;
    public ushort m_petID;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_ResetPetAck data = new GS2U_ResetPetAck();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_ResetPetAck;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_petID = MessageSerializer.Read_UInt16(reader);
		// Returns 2, the width of the id.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
