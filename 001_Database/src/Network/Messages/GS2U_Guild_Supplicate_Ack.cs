/*
 * Decodes a server reply carrying one unsigned 16-bit item id, the same width as m_itemID in
 * U2GS_Guild_Supplicate_Request.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_Supplicate_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_Supplicate_Ack;

        public ushort m_itemID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_Supplicate_Ack msg = new GS2U_Guild_Supplicate_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_Supplicate_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // Read as 16 bits, so the id ranges from 0 to 65535.
            m_itemID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
