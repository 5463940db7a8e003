/*
 * Writes a 64-bit m_code and then a 32-bit m_buffID; the class defines only Serialize, whose
 * return value is the number of bytes the two writes added to the stream.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_DelBuff : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_DelBuff;
        public UInt64 m_code;
        public UInt32 m_buffID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DelBuff;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_buffID);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
