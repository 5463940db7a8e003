/*
 * Decodes a server update with a count, a maximum count and a sub-state, each unsigned 32-bit,
 * followed by a list of unsigned 32-bit values.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanSnowman_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanSnowman_Sync;

        public uint m_count;
		public uint m_countMax;
		public uint m_subState;
		public List<uint> m_listResSnowman;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanSnowman_Sync msg = new GS2U_Guild_SnowmanSnowman_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanSnowman_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // The three scalars must be read before the list, in the sender's order. m_count and
            // m_countMax are read as separate values, and nothing here checks one against the
            // other.
            m_count = MessageSerializer.Read_UInt32(reader);
            m_countMax = MessageSerializer.Read_UInt32(reader);
            m_subState = MessageSerializer.Read_UInt32(reader);
            m_listResSnowman = MessageSerializer.ReadList_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
