/*
 * Decodes a DateLink message with two byte fields, m_time then m_power. Create returns a new
 * instance already filled by Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_DateLink_BuffPower_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_BuffPower_Sync;
		public byte m_time;
		public byte m_power;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_BuffPower_Sync result = new GS2U_DateLink_BuffPower_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_BuffPower_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_Byte(reader);
			m_power = MessageSerializer.Read_Byte(reader);
			// The returned count covers only this body, measured from the position saved on entry
			// and not from the start of the stream.
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
