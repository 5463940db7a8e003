/*
 * Decodes a server update with three unsigned 32-bit values followed by two lists of unsigned
 * 32-bit values. Its first four fields match GS2U_Guild_SnowmanSnowman_Sync in type and order, and
 * its last list matches the list in GS2U_Guild_SnowmanPlayer_Sync.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanAll_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanAll_Sync;

        public uint m_count;
		public uint m_countMax;
		public uint m_subState;
		public List<uint> m_listResSnowman;
		public List<uint> m_listResPlayer;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanAll_Sync msg = new GS2U_Guild_SnowmanAll_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanAll_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_count = MessageSerializer.Read_UInt32(reader);
            m_countMax = MessageSerializer.Read_UInt32(reader);
            m_subState = MessageSerializer.Read_UInt32(reader);
            // m_listResSnowman is read before m_listResPlayer. Both lists have the same element
            // type, so swapping the reads would still decode, but each list would land in the
            // other's field.
            m_listResSnowman = MessageSerializer.ReadList_UInt32(reader);
            m_listResPlayer = MessageSerializer.ReadList_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
