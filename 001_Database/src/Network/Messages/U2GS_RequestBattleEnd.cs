/*
 * Writes a message whose only field is the byte m_type; Serialize records the start position and
 * returns how far the write moved the stream.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestBattleEnd : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestBattleEnd;
        public byte m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBattleEnd;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
