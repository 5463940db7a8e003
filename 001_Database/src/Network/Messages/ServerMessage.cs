/*
 * Ride records sent to this side. SyncRideInfo reads a list of RideInfo, each holding codes, an
 * owner ID and name, a RidePlayerInfo list and a count, while DeleteRide reads a single UInt64
 * code. Both messages only deserialize and are built through static Create. RideInfo writes and
 * reads its six fields in the same order.
 */
using System.Collections.Generic;
using System.IO;

using Network;

namespace Network.Messages
{
	//骑宠信息
	public class RideInfo:SerializeAble
	{
		public ulong m_npcCode;//骑宠code
		public uint m_itemID;//骑宠的物品id
		public ulong m_ownerID;//主人玩家ID
        /// <summary>
        /// Starts as an empty string, so an instance serialized before any assignment does not pass
        /// a null name to Write_String.
        /// </summary>
        public string m_ownerName = string.Empty;//主人玩家名字
		public List<RidePlayerInfo> m_players;
        public uint m_number; // 爆表数目

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_npcCode);
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt64(writer, m_ownerID);
            MessageSerializer.Write_String(writer, m_ownerName);
			// The RidePlayerInfo list sits between the owner name and m_number, so m_number can
			// only be read after the whole list has been consumed.
			MessageSerializer.WriteList_RidePlayerInfo(writer, m_players);
            MessageSerializer.Write_UInt32(writer, m_number);
			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;
			m_npcCode = MessageSerializer.Read_UInt64(reader);
			m_itemID = MessageSerializer.Read_UInt32(reader);
			m_ownerID = MessageSerializer.Read_UInt64(reader);
            m_ownerName = MessageSerializer.Read_String(reader);
			m_players = MessageSerializer.ReadList_RidePlayerInfo(reader);
            m_number = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPosition);
		}
		
	}
	//服务器同步骑宠信息
	public class SyncRideInfo:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_SyncRideInfo;

		public static BaseMessage Create(BinaryReader s)
		{
			SyncRideInfo o = new SyncRideInfo();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_SyncRideInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_infos = MessageSerializer.ReadList_RideInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public List<RideInfo> m_infos;
	}
	//骑宠信息删除
	public class DeleteRide:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_DeleteRide;

		public static BaseMessage Create(BinaryReader s)
		{
			DeleteRide o = new DeleteRide();
			o.Deserialize(s);
			return o;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_DeleteRide;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_npcCode = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public ulong m_npcCode;		// npc code
	}

}
