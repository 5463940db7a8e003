/*
 * Reads an eight-field message: two 64-bit values (m_code, m_buffUID), three 32-bit fields
 * (m_buffID, m_skillID, m_level), a byte m_flag, a 32-bit m_serial and a signed m_endTime. Create
 * allocates it and calls Deserialize, whose read order is the layout on the stream; m_flag sits
 * between m_level and m_serial, so reordering breaks every read after it.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_BuffInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BuffInfo;
        public UInt64 m_code;
        public UInt64 m_buffUID;
        public UInt32 m_buffID;
        public UInt32 m_skillID;
        public UInt32 m_level;
        public byte m_flag;
        public UInt32 m_serial;
        /// <summary>
        /// Signed 32-bit and read with Read_Int32, unlike the unsigned fields before it.
        /// </summary>
        public int m_endTime;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BuffInfo obj = new GS2U_BuffInfo();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BuffInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_buffUID = MessageSerializer.Read_UInt64(reader);
            m_buffID = MessageSerializer.Read_UInt32(reader);
            m_skillID = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt32(reader);
            m_flag = MessageSerializer.Read_Byte(reader);
            m_serial = MessageSerializer.Read_UInt32(reader);
            m_endTime = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
