/*
 * Decodes a server-to-client message holding three lists of unsigned 32-bit values. Create builds
 * the object, and Deserialize fills it from the reader in a fixed order.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_ExchangeAll_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_ExchangeAll_Sync;

        public List<uint> m_listID;
		public List<uint> m_listLevel;
		public List<uint> m_listLevelCur;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_ExchangeAll_Sync msg = new GS2U_Guild_ExchangeAll_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_ExchangeAll_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // These reads run back to back, so their order must match the order in which the
            // sender wrote the lists.
            m_listID = MessageSerializer.ReadList_UInt32(reader);
            m_listLevel = MessageSerializer.ReadList_UInt32(reader);
            m_listLevelCur = MessageSerializer.ReadList_UInt32(reader);

            // Returns the bytes consumed: the stream position after the reads minus the position
            // saved on entry.
            return (int)(reader.BaseStream.Position - start);
        }
    }
}
