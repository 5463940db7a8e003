/*
 * Encodes a client request with no payload: Serialize saves the writer position and takes the
 * difference right away, which gives 0.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_SnowmanCheck_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_SnowmanCheck_Request;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_SnowmanCheck_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
