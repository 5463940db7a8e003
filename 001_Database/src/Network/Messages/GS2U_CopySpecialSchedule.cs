/*
 * Decodes a message with a map ID, a schedule and a 64-bit code. Create runs Deserialize on a new
 * instance and returns it.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_CopySpecialSchedule : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CopySpecialSchedule;
		public ushort m_mapID;
		/// <summary>
		/// This schedule is a 16-bit value here, unlike the 32-bit schedule fields of the other
		/// copy-map messages, and it is read with Read_UInt16 to match.
		/// </summary>
		public ushort m_schedule;
		public ulong m_code;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CopySpecialSchedule result = new GS2U_CopySpecialSchedule();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CopySpecialSchedule;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_schedule = MessageSerializer.Read_UInt16(reader);
			m_code = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
