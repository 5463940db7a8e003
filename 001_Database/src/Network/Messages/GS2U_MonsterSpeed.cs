/*
 * Reads a message of a 64-bit m_code, a float m_speed and a one-byte m_moveStatus, which is the
 * GS2U_AttackSpeed layout with one extra byte at the end. Create allocates the object, and
 * Deserialize fills the fields in this order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_MonsterSpeed : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_MonsterSpeed;
        public UInt64 m_code;
        public float m_speed;
        public byte m_moveStatus;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_MonsterSpeed obj = new GS2U_MonsterSpeed();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MonsterSpeed;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_speed = MessageSerializer.Read_Single(reader);
            // Read last, so it takes the byte right after the float.
            m_moveStatus = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
