/*
 * Decodes a server reply carrying an unsigned 32-bit time and a one-byte count.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_GodBless_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_GodBless_Ack;

        public uint m_time;
        /// <summary>
        /// Because it is a byte, the count can only hold values from 0 to 255.
        /// </summary>
        public byte m_count;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_GodBless_Ack msg = new GS2U_Guild_GodBless_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_GodBless_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // The time is read before the count, and the method returns how far these two reads
            // advanced the stream.
            m_time = MessageSerializer.Read_UInt32(reader);
            m_count = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
