/*
 * Builds a message holding only a 64-bit m_code; the class defines just Serialize, which writes
 * that field and returns the bytes written.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_BattleLearn : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_BattleLearn;
        public UInt64 m_code;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_BattleLearn;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
