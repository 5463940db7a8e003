/*
 * Builds an outgoing DateEnter request whose only content is the byte m_id. Serialize writes it,
 * and it is the one override besides GetId.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_DateEnter_Request : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_DateEnter_Request;
		public byte m_id;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_DateEnter_Request;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_id);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
