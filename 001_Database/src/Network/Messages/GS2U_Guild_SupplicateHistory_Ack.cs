/*
 * Declares two records that write and read themselves. SuppHistory2 pairs character appearance
 * fields with an embedded SuppHistory, and NameTable2 pairs a 64-bit id with a name. Each method
 * saves the stream position first and returns the bytes it moved, including whatever the nested
 * record or string took.
 */
using System.IO;
namespace Network.Messages
{
	public class SuppHistory2 : SerializeAble
	{
		public uint m_career;
		public sbyte m_race;
		public sbyte m_sex;
		public int m_head;
		public int m_level;
		/// <summary>
		/// The nested record is written and read through MessageSerializer's SuppHistory helpers.
		/// It comes last in both methods, so its bytes follow the five scalar fields.
		/// </summary>
		public SuppHistory m_history;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_career);
			MessageSerializer.Write_SByte(writer, m_race);
			MessageSerializer.Write_SByte(writer, m_sex);
			MessageSerializer.Write_Int32(writer, m_head);
			MessageSerializer.Write_Int32(writer, m_level);
			MessageSerializer.Write_SuppHistory(writer, m_history);

			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_career = MessageSerializer.Read_UInt32(reader);
			m_race = MessageSerializer.Read_SByte(reader);
			m_sex = MessageSerializer.Read_SByte(reader);
			m_head = MessageSerializer.Read_Int32(reader);
			m_level = MessageSerializer.Read_Int32(reader);
			m_history = MessageSerializer.Read_SuppHistory(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
	public class NameTable2 : SerializeAble
	{
		public ulong m_id;
		/// <summary>
		/// Starts as an empty string so it is not null before Deserialize assigns it.
		/// </summary>
		public string m_name = string.Empty;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_id);
			MessageSerializer.Write_String(writer, m_name);

			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;

			m_id = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);

			return (int)(reader.BaseStream.Position - start);
		}
	};
}
