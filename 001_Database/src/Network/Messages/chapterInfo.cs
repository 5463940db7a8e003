/*
 * Defines a nested record held by GS2U_ChapterInfo and GS2U_MaterialInfo. Serialize and
 * Deserialize handle the same eight fields in the same order: one 32-bit value, six 16-bit values,
 * then another 32-bit value. Both methods return how far the stream moved. They must be kept in
 * step so that a written record reads back intact.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class chapterInfo : SerializeAble
	{
		public uint m_nextChapterSeconds;
		public ushort m_headCount;
		public ushort m_maxChapter;
		public ushort m_curChapter;
		public ushort m_curChapterMonsterMax;
		public ushort m_curChapterMonsterKilled;
		public ushort m_mapMonterMax;
		public uint m_materialVal;
		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_nextChapterSeconds);
			MessageSerializer.Write_UInt16(writer, m_headCount);
			MessageSerializer.Write_UInt16(writer, m_maxChapter);
			MessageSerializer.Write_UInt16(writer, m_curChapter);
			MessageSerializer.Write_UInt16(writer, m_curChapterMonsterMax);
			MessageSerializer.Write_UInt16(writer, m_curChapterMonsterKilled);
			MessageSerializer.Write_UInt16(writer, m_mapMonterMax);
			MessageSerializer.Write_UInt32(writer, m_materialVal);
			return (int)(writer.BaseStream.Position - pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// These reads mirror the writes in Serialize one for one, so a new field must be added
			// at the same place in both methods.
			m_nextChapterSeconds = MessageSerializer.Read_UInt32(reader);
			m_headCount = MessageSerializer.Read_UInt16(reader);
			m_maxChapter = MessageSerializer.Read_UInt16(reader);
			m_curChapter = MessageSerializer.Read_UInt16(reader);
			m_curChapterMonsterMax = MessageSerializer.Read_UInt16(reader);
			m_curChapterMonsterKilled = MessageSerializer.Read_UInt16(reader);
			m_mapMonterMax = MessageSerializer.Read_UInt16(reader);
			// If reading starts at position 8 and ends at 24, this method returns 16.
			m_materialVal = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
