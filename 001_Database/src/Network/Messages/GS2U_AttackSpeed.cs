/*
 * Reads a message holding a 64-bit m_code and a float m_speed from a binary stream: Create makes
 * an empty instance and calls Deserialize, which reads the two fields in this fixed order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_AttackSpeed : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_AttackSpeed;
        public UInt64 m_code;
        public float m_speed;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_AttackSpeed obj = new GS2U_AttackSpeed();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackSpeed;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_speed = MessageSerializer.Read_Single(reader);
            // Returns the bytes consumed as the change in stream position, so the reader's base
            // stream must support Position.
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
