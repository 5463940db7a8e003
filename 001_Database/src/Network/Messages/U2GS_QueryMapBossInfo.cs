/*
 * Covers a boss query and the exchange activity. An outgoing message asks for a map boss by target
 * code, and the incoming reply gives its map, id, name, team flag, refresh time and code. For
 * exchanges, one outgoing message asks for a refresh and another submits an exchange id. The
 * incoming messages are GS2U_OperateAct_Exchange entries and GS2U_OperateExchangeAck, which
 * carries an exchange id. Incoming messages are built by static Create methods and outgoing ones
 * are written by Serialize, and each returns how far it moved the stream.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;


namespace Network.Messages
{
	public class U2GS_QueryMapBossInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryMapBossInfo;
		
		/// <summary>
		/// Same ulong type as GS2U_NoticeWildBossTarget.m_targetCode and GS2U_MapBossInfo.m_code.
		/// </summary>
		public ulong m_targetCode;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryMapBossInfo;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_targetCode);
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}

	
	public class GS2U_MapBossInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MapBossInfo;
		
		public uint m_mapID;
		public uint m_bossID;
		public string m_name = string.Empty;
		public bool m_isTeam;
		public ulong m_refreshTime;
		public ulong m_code;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MapBossInfo Msg = new GS2U_MapBossInfo();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MapBossInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// The layout is two uints, the name string, the team flag, then two ulongs. Refresh
			// time comes before code, and since both are ulong a swapped read would go unnoticed.
			m_mapID = MessageSerializer.Read_UInt32(reader);
			m_bossID = MessageSerializer.Read_UInt32(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_isTeam = MessageSerializer.Read_Boolean(reader);
			m_refreshTime = MessageSerializer.Read_UInt64(reader);
			m_code = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
	
	
	public class GS2U_OperateAct_Exchange : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_OperateAct_Exchange;
		
		public uint m_exchangeID;
		public byte m_exchangeType;
		public byte m_roleExchangedNum;
		public byte m_roleMaxExchangeNum;
		public ushort m_exchangeArg;
		public ushort m_exchangeNum;
		/// <summary>
		/// Start and end times are uint here, unlike the ulong times in the boss messages.
		/// </summary>
		public uint m_startTime;
		public uint m_endTime;
		public string m_name = string.Empty;
		public string m_title = string.Empty;
		public string m_content = string.Empty;
		/// <summary>
		/// Null until Deserialize fills it with OperateActExchangeRequire entries, each an item id
		/// and an item count.
		/// </summary>
		public List<OperateActExchangeRequire> m_requireList;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_OperateAct_Exchange Msg = new GS2U_OperateAct_Exchange();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_OperateAct_Exchange;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Read order is id, three bytes, two ushorts, two uint times, three strings, then the
			// requirement list. The fixed-width fields come first, so their positions do not
			// depend on any string or list length.
			m_exchangeID = MessageSerializer.Read_UInt32(reader);
			m_exchangeType = MessageSerializer.Read_Byte(reader);
			m_roleExchangedNum = MessageSerializer.Read_Byte(reader);
			m_roleMaxExchangeNum = MessageSerializer.Read_Byte(reader);
			m_exchangeArg = MessageSerializer.Read_UInt16(reader);
			m_exchangeNum = MessageSerializer.Read_UInt16(reader);
			m_startTime = MessageSerializer.Read_UInt32(reader);
			m_endTime = MessageSerializer.Read_UInt32(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_title = MessageSerializer.Read_String(reader);
			m_content = MessageSerializer.Read_String(reader);
			m_requireList = MessageSerializer.ReadList_OperateActExchangeRequire(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}

	public class U2GS_OperateExchangeRefresh : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OperateExchangeRefresh;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OperateExchangeRefresh;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			// No fields are written, so this returns 0.
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}

	public class U2GS_OperateExchange : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OperateExchange;
		
		public uint m_exchangeID;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OperateExchange;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			// The exchange id is the whole body, and GS2U_OperateExchangeAck reads back a uint of
			// the same width.
			MessageSerializer.Write_UInt32(writer, m_exchangeID);
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}

	
	public class GS2U_OperateExchangeAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_OperateExchangeAck;

		public uint m_exchangeID;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_OperateExchangeAck Msg = new GS2U_OperateExchangeAck();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_OperateExchangeAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_exchangeID = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
