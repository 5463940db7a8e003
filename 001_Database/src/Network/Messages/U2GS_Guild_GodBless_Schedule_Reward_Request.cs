/*
 * Encodes a client request carrying one unsigned 32-bit id, the same field type as in
 * GS2U_Guild_GodBless_Schedule_Reward_Ack.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_GodBless_Schedule_Reward_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_GodBless_Schedule_Reward_Request;

        public uint m_id;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_GodBless_Schedule_Reward_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // Returns the bytes written, measured by the writer's position.
            MessageSerializer.Write_UInt32(writer, m_id);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
