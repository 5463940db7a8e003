/*
 * Reads a message of a 64-bit m_code, a 64-bit m_buffUID, a 32-bit m_buffID, a signed m_damageHp
 * and a one-byte m_hp_per, in that order; Create makes the instance and fills it through
 * Deserialize.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_BuffHurt : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BuffHurt;
        public UInt64 m_code;
        public UInt64 m_buffUID;
        public UInt32 m_buffID;
        /// <summary>
        /// Signed, unlike the IDs around it, so the value read can be negative.
        /// </summary>
        public int m_damageHp;
        public byte m_hp_per;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BuffHurt obj = new GS2U_BuffHurt();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BuffHurt;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_buffUID = MessageSerializer.Read_UInt64(reader);
            m_buffID = MessageSerializer.Read_UInt32(reader);
            m_damageHp = MessageSerializer.Read_Int32(reader);
            // As a byte this field can only hold 0 to 255.
            m_hp_per = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
