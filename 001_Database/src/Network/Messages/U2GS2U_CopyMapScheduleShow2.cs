/*
 * This message travels in both directions. Serialize writes the map ID, m_show2ID, the group ID,
 * the schedule ID and the init flag, and Deserialize reads them back in the same order, while
 * Create builds an instance from a reader. The two methods must list the fields identically, or a
 * written message will be read back misaligned.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS2U_CopyMapScheduleShow2 : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS2U_CopyMapScheduleShow2;
		public ushort m_mapID;
		public ushort m_show2ID;
		public ulong m_groupID;
		public uint m_scheduleID;
		public bool m_isInit;
		public static BaseMessage Create(BinaryReader s)
		{
			U2GS2U_CopyMapScheduleShow2 result = new U2GS2U_CopyMapScheduleShow2();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS2U_CopyMapScheduleShow2;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_mapID);
			MessageSerializer.Write_UInt16(writer, m_show2ID);
			MessageSerializer.Write_UInt64(writer, m_groupID);
			MessageSerializer.Write_UInt32(writer, m_scheduleID);
			MessageSerializer.Write_Boolean(writer, m_isInit);
			// Returns the bytes written, found by subtracting the saved start from the writer's
			// final position; for example, 20 to 37 gives 17.
			return (int)(writer.BaseStream.Position - pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_show2ID = MessageSerializer.Read_UInt16(reader);
			m_groupID = MessageSerializer.Read_UInt64(reader);
			m_scheduleID = MessageSerializer.Read_UInt32(reader);
			m_isInit = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
