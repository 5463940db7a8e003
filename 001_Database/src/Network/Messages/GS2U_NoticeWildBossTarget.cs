/*
 * Two incoming messages about wild bosses, each built by a static Create that constructs the
 * message and calls Deserialize. One carries a target code, a name and two Boolean flags, and the
 * other carries a single WildBossInfo record.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

namespace Network.Messages
{
	public class GS2U_NoticeWildBossTarget : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeWildBossTarget;
		
		public ulong m_targetCode;
		public string m_name = string.Empty;
		public bool m_isTeam;
		
		public bool m_isShow;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_NoticeWildBossTarget Msg = new GS2U_NoticeWildBossTarget();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_NoticeWildBossTarget;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Fields are read in the order target code, name, m_isTeam, m_isShow. The two Booleans
			// are adjacent, so swapping their reads would not fail; it would silently swap their
			// meanings.
			m_targetCode = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_isTeam = MessageSerializer.Read_Boolean(reader);
			m_isShow = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}


	public class GS2U_NoticeWildBossDead : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeWildBossDead;
		
		public WildBossInfo m_info;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_NoticeWildBossDead Msg = new GS2U_NoticeWildBossDead();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_NoticeWildBossDead;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Reads one WildBossInfo through Read_WildBossInfo, in the same layout as the entries
			// of GS2U_InitWildBossInfo's list.
			m_info = MessageSerializer.Read_WildBossInfo(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
