/*
 * Holds two messages: U2GS_RequestBusinessInfo, which only writes a one-byte m_activityType, and
 * GS2U_BusinessInfo, which only reads a list of Business records through
 * MessageSerializer.ReadList_Business. Create on the second builds the object through Deserialize.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestBusinessInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestBusinessInfo;
        public byte m_activityType;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBusinessInfo;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_activityType);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    public class GS2U_BusinessInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BusinessInfo;
        /// <summary>
        /// Null until Deserialize runs; after that it holds whatever list ReadList_Business
        /// returned.
        /// </summary>
        public List<Business> m_lists;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BusinessInfo obj = new GS2U_BusinessInfo();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BusinessInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // The payload is just this list, so the returned byte count grows with the number of
            // Business records read.
            m_lists = MessageSerializer.ReadList_Business(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
