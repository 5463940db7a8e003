/*
 * Decodes a server update made of an unsigned 32-bit count followed by a list of booleans.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanCompleteCount_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanCompleteCount_Sync;

        public uint m_count;
		public List<bool> m_listMark;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanCompleteCount_Sync msg = new GS2U_Guild_SnowmanCompleteCount_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanCompleteCount_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_count = MessageSerializer.Read_UInt32(reader);
            // The boolean list is read after the count through MessageSerializer.ReadList_Boolean;
            // m_count is stored as its own value and is not used here to size the list.
            m_listMark = MessageSerializer.ReadList_Boolean(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
