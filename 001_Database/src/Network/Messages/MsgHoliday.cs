/*
 * Defines a request with an empty body and a reply whose body is one byte. The reply is decoded
 * through Create, which constructs the message and runs Deserialize on the supplied reader.
 */
using System.IO;

namespace Network.Messages
{
    //领取节日活动任务的请求  -- MessageType.MSG_U2GS_AcceptHolidayTask
    public class U2GS_AcceptHolidayTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AcceptHolidayTask;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AcceptHolidayTask;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // Nothing is written, so this always returns 0 and the request is identified by its
            // MessageType alone.
            long start_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start_pos);
        }
    }

    //   MessageType.MSG_GS2U_AcceptHolidayTaskSucc
    public class GS2U_AcceptHolidayTaskSucc : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AcceptHolidayTaskSucc;
        /// <summary>
        /// One byte, so the result ranges from 0 to 255.
        /// </summary>
        public byte m_result;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AcceptHolidayTaskSucc retMsg = new GS2U_AcceptHolidayTaskSucc();
            retMsg.Deserialize(s);
            return retMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AcceptHolidayTaskSucc;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long start_pos = reader.BaseStream.Position;
            m_result = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_pos);
        }
    }
}
