/*
 * Encodes a client request with an id and a level, each written as an unsigned 32-bit value.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_Exchange_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_Exchange_Request;

        public uint m_id;
        public uint m_level;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_Exchange_Request; }
        /// <summary>
        /// Writes m_id before m_level and returns the number of bytes written.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_level);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
