/*
 * Decodes a DateLink message that holds one 16-bit buff ID; Create builds it through Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_DateLink_BuffBuff_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_BuffBuff_Sync;
		public ushort m_buffID;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_BuffBuff_Sync result = new GS2U_DateLink_BuffBuff_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_BuffBuff_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// This layout matches GS2U_DateLink_DeduffBuff_Sync exactly; only the message type
			// tells the two apart.
			m_buffID = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
