/*
 * Represents a message with no payload: Deserialize reads nothing, so the message carries only its
 * type ID.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_ResponseBattleAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_ResponseBattleAck;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ResponseBattleAck obj = new GS2U_ResponseBattleAck();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResponseBattleAck;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // Position is unchanged, so this always returns 0 and leaves the stream where the
            // caller put it.
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
