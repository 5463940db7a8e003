/*
 * Writes a message with a single signed 32-bit m_pkMode through Write_Int32;
 * GS2U_ResponseChangePKMode reads an int m_pkMode of the same type, after a 64-bit code.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestChangePKMode : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestChangePKMode;
        public int m_pkMode;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestChangePKMode;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_pkMode);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
