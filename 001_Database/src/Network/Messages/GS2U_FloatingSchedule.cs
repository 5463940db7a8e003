/*
 * Decodes an incoming message made of the last clue ID, an init flag and a list of Conditions
 * records. Create builds an empty instance, fills it through Deserialize and returns it typed as
 * BaseMessage. The message is only ever read here, never written.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class GS2U_FloatingSchedule : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FloatingSchedule;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FloatingSchedule tmp = new GS2U_FloatingSchedule();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_FloatingSchedule; }

        public UInt32 m_lastcluesID;
        public Boolean m_isInit;
        public List<Conditions> m_condList;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_lastcluesID = MessageSerializer.Read_UInt32(reader);
            m_isInit = MessageSerializer.Read_Boolean(reader);
            // The list comes last, after the two scalar fields, and each element is decoded as a
            // Conditions record; the three reads must stay in this order to line up with the
            // incoming bytes.
            m_condList = MessageSerializer.ReadList_Conditions(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
}
