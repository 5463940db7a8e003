/*
 * Encodes a client request with two unsigned 32-bit values, an id and a snowman id, written in
 * that order.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_SnowmanDonate_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_SnowmanDonate_Request;

        public uint m_id;
        public uint m_snowmanID;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_SnowmanDonate_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_snowmanID);

            // Returns the number of bytes the two writes advanced the stream.
            return (int)(writer.BaseStream.Position - start);
        }
    }
}
