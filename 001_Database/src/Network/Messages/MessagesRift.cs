/*
 * Defines the rift messages. The client sends an NPC code to request rift information and receives
 * NPC, count, time, group and map fields through the Create factory. It then sends the group and
 * map IDs back to request entry. Each method returns the change in stream position, and reads must
 * keep the sender's field order.
 */
using System;
using System.IO;

namespace Network.Messages {
	//	CMsgU2GS_RequestRiftNpcInfo
	public class U2GS_RequestRiftNpcInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestRiftNpcInfo;
		public override MessageType GetId() { return MessageType.MSG_U2GS_RequestRiftNpcInfo; }

		public UInt64 m_npcCode;
		public override int Serialize(BinaryWriter writer)
		{
			long write_begin_pos = writer.BaseStream.Position;
			// The NPC code is the whole request, written as a single 64-bit value.
			MessageSerializer.Write_UInt64(writer, m_npcCode);
			return (int)(writer.BaseStream.Position - write_begin_pos);
		}
	}

	//	CMsgGS2U_RequestRiftNpcInfo
	public class GS2U_RequestRiftNpcInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestRiftNpcInfo;
		public UInt64 m_npcCode;
		public UInt32 m_npcID;
		public UInt32 m_surplusTimes;
		public UInt32 m_disappearTime;
		public UInt64 m_groupID;
		public UInt32 m_bitplaneMapID;
		public static BaseMessage Create(BinaryReader s) {
			GS2U_RequestRiftNpcInfo msg = new GS2U_RequestRiftNpcInfo();
			msg.Deserialize(s);
			return msg;
		}
		public override MessageType GetId() { return MessageType.MSG_GS2U_RequestRiftNpcInfo; }

		public override int Deserialize(BinaryReader reader)
		{
			long read_begin_pos = reader.BaseStream.Position;
			m_npcCode = MessageSerializer.Read_UInt64(reader);
			m_npcID = MessageSerializer.Read_UInt32(reader);
			// The read order is code, NPC ID, surplus times, disappear time, group ID, map ID. The
			// two UInt64 fields are not adjacent, so keep the widths aligned with the sender.
			m_surplusTimes = MessageSerializer.Read_UInt32(reader);
			m_disappearTime = MessageSerializer.Read_UInt32(reader);
			m_groupID = MessageSerializer.Read_UInt64(reader);
			m_bitplaneMapID = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_begin_pos);
		}
	}

	//	CMsgU2GS_RequestEnterRift
	public class U2GS_RequestEnterRift : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestEnterRift;
		public override MessageType GetId() { return MessageType.MSG_U2GS_RequestEnterRift; }

		public UInt64 m_groupID;
		public UInt32 m_bitplaneMapID;
		public override int Serialize(BinaryWriter writer)
		{
			long write_begin_pos = writer.BaseStream.Position;
			// The group ID is written before the map ID, the same order in which
			// GS2U_RequestRiftNpcInfo delivers them, so the received values can be copied straight
			// across.
			MessageSerializer.Write_UInt64(writer, m_groupID);
			MessageSerializer.Write_UInt32(writer, m_bitplaneMapID);
			return (int)(writer.BaseStream.Position - write_begin_pos);
		}
	}
}
