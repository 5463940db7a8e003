/*
 * Reads a message of a 64-bit m_userCode and a 32-bit m_skillId; Create builds a fresh instance
 * and returns it typed as BaseMessage after Deserialize reads both fields in that order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_CallSkill : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_CallSkill;
        public UInt64 m_userCode;
        public UInt32 m_skillId;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_CallSkill obj = new GS2U_CallSkill();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CallSkill;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_userCode = MessageSerializer.Read_UInt64(reader);
            m_skillId = MessageSerializer.Read_UInt32(reader);
            // Returns the bytes consumed, found from the stream position before and after the two
            // reads.
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
