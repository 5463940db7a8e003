/*
 * Write-only message that serializes a single UInt64 rune unique ID and returns the bytes written
 * as the change in stream position.
 */
using System.IO;

using Network;

namespace Network.Messages
{
	public class U2GS_QueryRuneTips : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryRuneTips;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryRuneTips;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_runeUID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public ulong m_runeUID;
	}
}
