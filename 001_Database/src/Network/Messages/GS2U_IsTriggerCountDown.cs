/*
 * Reads a two-byte message, m_flag then m_isTrigger, through Create and Deserialize; only
 * System.IO is imported because both fields are plain bytes.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_IsTriggerCountDown : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_IsTriggerCountDown;
        public byte m_flag;
        /// <summary>
        /// A byte, not a bool, so any value from 0 to 255 read from the stream is kept as it is.
        /// </summary>
        public byte m_isTrigger;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_IsTriggerCountDown obj = new GS2U_IsTriggerCountDown();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_IsTriggerCountDown;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Byte(reader);
            m_isTrigger = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
