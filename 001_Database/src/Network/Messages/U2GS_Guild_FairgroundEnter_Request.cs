/*
 * Encodes a client request holding one unsigned 64-bit target guild id.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_FairgroundEnter_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_FairgroundEnter_Request;

        public ulong m_targetGuildID;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_FairgroundEnter_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // The result is the writer's position after this write minus its position on entry.
            MessageSerializer.Write_UInt64(writer, m_targetGuildID);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
