/*
 * Decodes a DateLink time update holding m_timeAdd and m_timeRemainder, both 16-bit. Create makes
 * the instance and calls Deserialize to fill it from the reader.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_DateLink_BuffAddTime_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_BuffAddTime_Sync;
		public ushort m_timeAdd;
		public ushort m_timeRemainder;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_BuffAddTime_Sync result = new GS2U_DateLink_BuffAddTime_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_BuffAddTime_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// Both fields have the same type, so swapping these two reads would quietly exchange
			// their values with no error.
			m_timeAdd = MessageSerializer.Read_UInt16(reader);
			m_timeRemainder = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
