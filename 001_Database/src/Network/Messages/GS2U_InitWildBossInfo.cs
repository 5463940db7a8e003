/*
 * WildBossInfo is a fixed-order record of map id, boss id and refresh time that can be both
 * written and read. GS2U_InitWildBossInfo is an incoming message whose body is only a list of such
 * records. GS2U_NoticeWildBossDead reuses the same record type for a single entry.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;


namespace Network.Messages
{
	public class WildBossInfo : SerializeAble
	{
		public uint m_mapID;
		public uint m_bossID;
		public ulong m_refreshTime;

		public override int Serialize(BinaryWriter writer)
		{
			// Writes map id, then boss id, then refresh time; Deserialize reads in the same order
			// and must stay in step with it.
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_mapID);
			MessageSerializer.Write_UInt32(writer, m_bossID);
			MessageSerializer.Write_UInt64(writer, m_refreshTime);
			return (int)(writer.BaseStream.Position-pos_0);
		}

		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt32(reader);
			m_bossID = MessageSerializer.Read_UInt32(reader);
			m_refreshTime = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
		
	}
	
	//全服野外boss信息
	public class GS2U_InitWildBossInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitWildBossInfo;
		
		/// <summary>
		/// Null until Deserialize assigns it from ReadList_WildBossInfo.
		/// </summary>
		public List<WildBossInfo> m_infos;

		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitWildBossInfo Msg = new GS2U_InitWildBossInfo();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitWildBossInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_infos = MessageSerializer.ReadList_WildBossInfo(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
