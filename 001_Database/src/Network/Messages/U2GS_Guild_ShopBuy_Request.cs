/*
 * Encodes a client request with an id and a count, both unsigned 32-bit, matching the first two
 * fields read back by GS2U_Guild_ShopBuy_Ack.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_ShopBuy_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_ShopBuy_Request;

        public uint m_id;
        public uint m_count;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_ShopBuy_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // The id is written before the count.
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_count);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
