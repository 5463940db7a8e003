/*
 * Holds one chapterInfo received as a message. Create builds an instance and fills it through
 * Deserialize, which hands the whole body to MessageSerializer.Read_chapterInfo.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_ChapterInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ChapterInfo;
		public chapterInfo m_chapter;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ChapterInfo result = new GS2U_ChapterInfo();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ChapterInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_chapter = MessageSerializer.Read_chapterInfo(reader);
			// Reports how far the reader advanced while reading the nested record.
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
