/*
 * Defines a nested tower record of three 32-bit fields, m_dataID, m_type and m_level. Serialize
 * writes them and Deserialize reads them in that same order, and each returns the number of bytes
 * moved.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class towerInfo : SerializeAble
	{
		public uint m_dataID;
		public uint m_type;
		public uint m_level;
		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_dataID);
			MessageSerializer.Write_UInt32(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_level);
			return (int)(writer.BaseStream.Position - pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// This order must match Serialize so that a written record reads back correctly.
			m_dataID = MessageSerializer.Read_UInt32(reader);
			m_type = MessageSerializer.Read_UInt32(reader);
			m_level = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
