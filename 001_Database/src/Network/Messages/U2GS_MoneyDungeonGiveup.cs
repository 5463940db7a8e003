/*
 * Declares no fields, so only the type returned by GetId tells this outgoing message apart.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	// 金钱副本我要放弃
	public class U2GS_MoneyDungeonGiveup : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_MoneyDungeonGiveup;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_MoneyDungeonGiveup;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			// Returns 0, since nothing is written between the two position reads.
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
