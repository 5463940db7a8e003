/*
 * Encodes a client request carrying one unsigned 16-bit item id, the same width that
 * GS2U_Guild_Supplicate_Ack reads back.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_Supplicate_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_Supplicate_Request;

        public ushort m_itemID;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_Supplicate_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // The value is a ushort, so it already lies between 0 and 65535.
            MessageSerializer.Write_UInt16(writer, m_itemID);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
