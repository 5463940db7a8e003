/*
 * Writes a message of a 64-bit m_code followed by a one-byte m_result; the class defines only
 * Serialize, which returns the bytes written as the change in stream position.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_BattleLearnAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_BattleLearnAck;
        public UInt64 m_code;
        public byte m_result;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BattleLearnAck;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_Byte(writer, m_result);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
