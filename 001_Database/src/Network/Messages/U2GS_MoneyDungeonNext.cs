/*
 * Builds an outgoing money dungeon message with no fields. GetId supplies its type, and Serialize
 * writes nothing.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	// 金钱副本，我知道符合要求了
	public class U2GS_MoneyDungeonNext : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_MoneyDungeonNext;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_MoneyDungeonNext;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			// The start and end positions are equal, so the result is 0.
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
