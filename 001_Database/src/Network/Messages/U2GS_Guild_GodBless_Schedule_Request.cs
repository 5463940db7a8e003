/*
 * Encodes a client request with no payload.
 */
using System.IO;
namespace Network.Messages
{
    public class U2GS_Guild_GodBless_Schedule_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_GodBless_Schedule_Request;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_GodBless_Schedule_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // Nothing is written between saving the position and subtracting it, so this returns
            // 0.
            return (int)(writer.BaseStream.Position - start);
        }
    }
}
