/*
 * Decodes a server reply with an id, a count and an error code, each an unsigned 32-bit value. The
 * id and count mirror the fields sent by U2GS_Guild_ShopBuy_Request.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_ShopBuy_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_ShopBuy_Ack;

        public uint m_id;
        public uint m_count;
        public uint m_errorCode;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_ShopBuy_Ack msg = new GS2U_Guild_ShopBuy_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_ShopBuy_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt32(reader);
            m_count = MessageSerializer.Read_UInt32(reader);
            m_errorCode = MessageSerializer.Read_UInt32(reader);

            // Returns the number of bytes consumed, measured from the stream position saved on
            // entry.
            return (int)(reader.BaseStream.Position - start);
        }
    }
}
