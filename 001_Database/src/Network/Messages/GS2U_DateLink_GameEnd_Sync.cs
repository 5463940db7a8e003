/*
 * Decodes the DateLink end-of-game message: a reason byte, a time byte, a 16-bit score and an id
 * byte. Deserialize reads them in that order, and Create invokes it.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_DateLink_GameEnd_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_GameEnd_Sync;
		public byte m_reason;
		public byte m_time;
		public ushort m_score;
		public byte m_id;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_GameEnd_Sync result = new GS2U_DateLink_GameEnd_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_GameEnd_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_reason = MessageSerializer.Read_Byte(reader);
			m_time = MessageSerializer.Read_Byte(reader);
			// The score sits between byte fields, so any reordering here would shift m_id onto the
			// wrong part of the body.
			m_score = MessageSerializer.Read_UInt16(reader);
			m_id = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
