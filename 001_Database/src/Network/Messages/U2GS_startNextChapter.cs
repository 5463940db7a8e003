/*
 * Builds an outgoing message with no fields. Serialize writes nothing and returns 0, so the type
 * from GetId is all it holds.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	// 开始下一关
	public class U2GS_startNextChapter : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_startNextChapter;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_startNextChapter;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
