/*
 * Decodes a server reply carrying an id, a level and an error code, each read as an unsigned
 * 32-bit value through MessageSerializer.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_Exchange_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_Exchange_Ack;

        public uint m_id;
        public uint m_level;
        public uint m_errorCode;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_Exchange_Ack msg = new GS2U_Guild_Exchange_Ack();
            msg.Deserialize(s);
            return msg;
        }
        /// <summary>
        /// GetId returns the same value as the ID constant, so the two must be changed together or
        /// they will disagree.
        /// </summary>
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_Exchange_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt32(reader);
            m_errorCode = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
