/*
 * Represents a server notification with no payload.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanBegin_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanBegin_Sync;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanBegin_Sync msg = new GS2U_Guild_SnowmanBegin_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanBegin_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            // No reads happen between saving the position and subtracting it, so the result is 0
            // and the reader stays where it was.
            long start = reader.BaseStream.Position;

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
