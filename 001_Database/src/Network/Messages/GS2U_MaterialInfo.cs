/*
 * Decodes a material message: a map ID, the remaining seconds, one chapterInfo and a list of
 * towerInfo, read in that order. Create wraps Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_MaterialInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MaterialInfo;
		public ushort m_mapID;
		public uint m_leftSeconds;
		public chapterInfo m_chapter;
		public System.Collections.Generic.List<towerInfo> m_towerList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MaterialInfo result = new GS2U_MaterialInfo();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MaterialInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_leftSeconds = MessageSerializer.Read_UInt32(reader);
			// The nested chapterInfo is read through MessageSerializer.Read_chapterInfo, the same
			// call GS2U_ChapterInfo uses, so both messages share its layout.
			m_chapter = MessageSerializer.Read_chapterInfo(reader);
			m_towerList = MessageSerializer.ReadList_towerInfo(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
