/*
 * Decodes a server update made of an unsigned 32-bit schedule value followed by a list of unsigned
 * 32-bit ids.
 */
using System.IO;
using System.Collections.Generic;
namespace Network.Messages
{
    public class GS2U_Guild_GodBless_Schedule_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Guild_GodBless_Schedule_Sync;

        public uint m_schedule;
		public List<uint> m_listID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Guild_GodBless_Schedule_Sync msg = new GS2U_Guild_GodBless_Schedule_Sync();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Guild_GodBless_Schedule_Sync; }
        public override int   Deserialize(BinaryReader reader)
        {
            long start = reader.BaseStream.Position;

            // The scalar must be read before the list, as the sender writes them; reversing the
            // two reads would misread both fields.
            m_schedule = MessageSerializer.Read_UInt32(reader);
            m_listID = MessageSerializer.ReadList_UInt32(reader);

            return (int)(reader.BaseStream.Position - start);
        }
    }
}
