/*
 * Decodes a server update carrying one unsigned 32-bit count.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanExtraRes_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanExtraRes_Sync;

        public uint m_count;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanExtraRes_Sync msg = new GS2U_Guild_SnowmanExtraRes_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanExtraRes_Sync; }
        /// <summary>
        /// Returns the bytes consumed by the single read: the stream position after the read minus
        /// the position saved on entry.
        /// </summary>
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            m_count = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
