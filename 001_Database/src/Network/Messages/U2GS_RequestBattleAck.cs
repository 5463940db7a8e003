/*
 * Writes a one-byte message holding m_num, so values are limited to 0 to 255; Serialize returns
 * the bytes written, measured by stream position.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestBattleAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestBattleAck;
        public byte m_num;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBattleAck;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_num);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
