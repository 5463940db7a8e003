/*
 * Decodes a server update whose only content is a list of unsigned 32-bit values, the same field
 * that GS2U_Guild_SnowmanAll_Sync carries as its last list.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanPlayer_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanPlayer_Sync;

        public List<uint> m_listResPlayer;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanPlayer_Sync msg = new GS2U_Guild_SnowmanPlayer_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanPlayer_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // The list is assigned directly and replaces any earlier value of the field.
            m_listResPlayer = MessageSerializer.ReadList_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
