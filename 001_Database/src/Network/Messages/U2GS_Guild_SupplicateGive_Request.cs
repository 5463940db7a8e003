/*
 * Declares SuppHistory, a record of a time, two 64-bit role ids and two 16-bit item values, and
 * also a client request that sends a role id and a 16-bit item id. SuppHistory reads and writes
 * the same five fields in the same order, and SuppHistory2 embeds it through MessageSerializer
 * helpers.
 */
using System.IO;
namespace Network.Messages
{
	public class SuppHistory : SerializeAble
	{
		public uint m_time;
		public ulong m_roleID;
		public ulong m_tarRoleID;
		public ushort m_itemID;
		public ushort m_itemM;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			// The time goes first, then m_roleID and m_tarRoleID, then m_itemID and m_itemM;
			// Deserialize mirrors this order.
			MessageSerializer.Write_UInt32(writer, m_time);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt64(writer, m_tarRoleID);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemM);

			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_time = MessageSerializer.Read_UInt32(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_tarRoleID = MessageSerializer.Read_UInt64(reader);
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemM = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
}
namespace Network.Messages
{
	public class U2GS_Guild_SupplicateGive_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_SupplicateGive_Request;

        public ulong m_roleID;
        public ushort m_itemID;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_SupplicateGive_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            long start = writer.BaseStream.Position;

            // The 64-bit role id is written before the 16-bit item id.
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_UInt16(writer, m_itemID);

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
