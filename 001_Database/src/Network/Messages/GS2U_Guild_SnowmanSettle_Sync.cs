/*
 * Decodes a server update with two unsigned 32-bit values followed by a guild name string.
 */
using System.IO;
namespace Network.Messages
{
    public class GS2U_Guild_SnowmanSettle_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_SnowmanSettle_Sync;

        public uint m_count;
		public uint m_level;
		/// <summary>
		/// Starts as an empty string so the field is not null before Deserialize runs; Deserialize
		/// then overwrites it with whatever Read_String returns.
		/// </summary>
		public string m_guildName = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_SnowmanSettle_Sync msg = new GS2U_Guild_SnowmanSettle_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_SnowmanSettle_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // Both numbers come before the string in the stream.
            m_count = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt32(reader);
            m_guildName = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
