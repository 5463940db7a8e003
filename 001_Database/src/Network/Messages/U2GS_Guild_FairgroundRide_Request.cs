/*
 * Encodes a client request with an unsigned 32-bit id followed by a one-byte type.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_FairgroundRide_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_FairgroundRide_Request;

        public uint m_id;
        /// <summary>
        /// As a byte, the type ranges from 0 to 255, the same width as m_type in
        /// GS2U_Guild_FairgroundRide_Sync.
        /// </summary>
        public byte m_type;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_FairgroundRide_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_type);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
