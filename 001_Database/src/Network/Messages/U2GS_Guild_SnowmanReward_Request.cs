/*
 * Encodes a client request carrying a single unsigned 32-bit id.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_SnowmanReward_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_SnowmanReward_Request;

        public uint m_id;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_SnowmanReward_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // This is the only field, so the returned size is the writer's advance over this one
            // write.
            MessageSerializer.Write_UInt32(writer, m_id);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
