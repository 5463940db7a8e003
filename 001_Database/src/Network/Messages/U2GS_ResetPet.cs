/*
 * Sends a single pet id. Serialize writes only that UInt16, and GetId returns the same type as the
 * ID constant.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Resets (recycles) a pet.
    /// </summary>
    public class U2GS_ResetPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetPet;
    public ushort m_petID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_ResetPet;
    }

    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		// This is the whole payload; nothing follows it.
        		MessageSerializer.Write_UInt16(writer,m_petID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
