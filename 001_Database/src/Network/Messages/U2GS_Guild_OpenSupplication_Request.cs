/*
 * Declares Supplication, a record of a character's two ids, name, guild level, appearance fields,
 * two item values and a flag, and also declares an empty client request. Supplication can write
 * and read itself, and its Deserialize must read each field in exactly the order Serialize writes
 * it because the fields sit back to back in the stream. GS2U_Guild_OpenSupplication_Ack carries a
 * list of this type.
 */
using System.IO;
namespace Network.Messages
{
	public class Supplication : SerializeAble
	{
		public ulong m_roleID;
		public ulong m_roleCode;
		/// <summary>
		/// Starts as an empty string so it is not null before a name is assigned or read.
		/// </summary>
		public string m_roleName = string.Empty;
		public byte m_roleGuildLevel;
		public uint m_career;
		public sbyte m_race;
		public sbyte m_sex;
		public int m_head;
		public int m_level;
		public ushort m_itemID;
		public ushort m_itemM;
		public bool m_isGive;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			// Twelve fields in fixed order: two 64-bit ids, the name, a byte, a 32-bit value, two
			// signed bytes, two 32-bit ints, two 16-bit values and a boolean.
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt64(writer, m_roleCode);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.Write_Byte(writer, m_roleGuildLevel);
			MessageSerializer.Write_UInt32(writer, m_career);
			MessageSerializer.Write_SByte(writer, m_race);
			MessageSerializer.Write_SByte(writer, m_sex);
			MessageSerializer.Write_Int32(writer, m_head);
			MessageSerializer.Write_Int32(writer, m_level);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemM);
			MessageSerializer.Write_Boolean(writer, m_isGive);

			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleCode = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_roleGuildLevel = MessageSerializer.Read_Byte(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_race = MessageSerializer.Read_SByte(reader);
			m_sex = MessageSerializer.Read_SByte(reader);
			m_head = MessageSerializer.Read_Int32(reader);
			m_level = MessageSerializer.Read_Int32(reader);
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemM = MessageSerializer.Read_UInt16(reader);
			m_isGive = MessageSerializer.Read_Boolean(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
}
namespace Network.Messages
{
	public class U2GS_Guild_OpenSupplication_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Guild_OpenSupplication_Request;

        public override MessageType GetId() { return MessageType.MSG_U2GS_Guild_OpenSupplication_Request; }
        public override int Serialize(BinaryWriter writer)
        {
            // No payload is written, so this returns 0.
            long start = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - start);
        }
    }
}
