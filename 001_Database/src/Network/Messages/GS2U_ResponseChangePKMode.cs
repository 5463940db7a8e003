/*
 * Reads a message of a 64-bit m_code and a signed 32-bit m_pkMode; Create returns a filled
 * instance. U2GS_RequestChangePKMode writes an int m_pkMode of the same type.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_ResponseChangePKMode : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_ResponseChangePKMode;
        public UInt64 m_code;
        public int m_pkMode;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ResponseChangePKMode obj = new GS2U_ResponseChangePKMode();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResponseChangePKMode;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            // Read as a signed Int32, the same width and sign that U2GS_RequestChangePKMode
            // writes.
            m_pkMode = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
