/*
 * Writes a message holding one unsigned 32-bit m_id; Serialize returns the bytes written, taken as
 * the difference between the stream positions before and after the write.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestGetGift : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestGetGift;
        public UInt32 m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestGetGift;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
