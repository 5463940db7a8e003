/*
 * Decodes a server reply whose only content is a list of Supplication records, the type declared
 * alongside the open-supplication request.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_OpenSupplication_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_OpenSupplication_Ack;

        public List<Supplication> m_listInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_OpenSupplication_Ack msg = new GS2U_Guild_OpenSupplication_Ack();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_OpenSupplication_Ack; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // Elements are read through MessageSerializer.ReadList_Supplication, and the returned
            // list replaces any previous value of m_listInfo.
            m_listInfo = MessageSerializer.ReadList_Supplication(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
