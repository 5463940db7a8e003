/*
 * Builds an outgoing DateLink gem reset request that has no payload fields.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_DateLink_ResetGem_Request : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_DateLink_ResetGem_Request;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_DateLink_ResetGem_Request;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			// Nothing is written, so the start and end positions match and this returns 0.
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
