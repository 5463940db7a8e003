/*
 * Decodes a server reply carrying a single unsigned 32-bit id.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_GodBless_Schedule_Reward_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_GodBless_Schedule_Reward_Ack;

        public uint m_id;

        /// <summary>
        /// Creates the message and deserializes it at once, so the reader must already be on the id
        /// field. The result is typed as BaseMessage, so callers cast it to reach m_id.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_GodBless_Schedule_Reward_Ack msg = new GS2U_Guild_GodBless_Schedule_Reward_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_GodBless_Schedule_Reward_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
