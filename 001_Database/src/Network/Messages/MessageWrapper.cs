/*
 * Defines the messages exchanged with the game server; each class derives from BaseMessage and
 * pairs with a MessageType constant that GetId returns, so a sender or dispatcher can tag the
 * body. Classes prefixed U2GS override only Serialize and write their public fields through
 * MessageSerializer. Classes prefixed GS2U override only Deserialize, and their static Create
 * builds an empty instance, fills it from the reader and returns it as BaseMessage. Record types
 * derived from SerializeAble implement both directions and travel inside messages through
 * MessageSerializer's list helpers. Every Serialize and Deserialize returns its byte count as the
 * change in the underlying stream position, so the field order here must match the peer's order
 * exactly.
 */
namespace Network.Messages
{
	/// <summary>
	/// Request whose whole body is the single string m_code. No other field is written, so the
	/// server reads exactly one string after the type tag.
	/// </summary>
	public class U2GS_ActiveCodeRequest : BaseMessage		//兑换码发送
	{
		/// <summary>
		/// The constant GetId hands back. Each class has its own MessageType value, and that value,
		/// not the body, identifies the message kind.
		/// </summary>
		public const MessageType ID = MessageType.MSG_U2GS_ActiveCodeRequest;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			// Captures the stream position before writing so the method can report how many bytes
			// it added. For example, a position of 40 before and 52 after returns 12; the long
			// difference is narrowed to int.
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_code);
			return (int)(writer.BaseStream.Position - oldPos);
		}
		/// <summary>
		/// Starts as an empty string, so serialising an instance whose code was never assigned
		/// writes an empty string rather than handing null to Write_String.
		/// </summary>
		public string m_code = string.Empty;
	}
	/// <summary>
	/// One notice record and the element type of the lists in GS2U_NoticeResponse and
	/// GS2U_NoticeAdd. Unlike the message classes it both writes and reads itself.
	/// </summary>
	public class NoticeInfo : SerializeAble
	{
		public long m_id;
		public sbyte m_type;
		public sbyte m_pos;
		public string m_content = string.Empty;
		public int m_color;
		public long m_afterSecondStart;
		public long m_duration;
		public int m_interval;

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			// Writes the eight fields in declaration order. Deserialize below reads them in the
			// same order, so adding, removing or reordering a field means changing both methods
			// and the peer's layout together, or every later field is misread.
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Int64(writer, m_id);
			MessageSerializer.Write_SByte(writer, m_type);
			MessageSerializer.Write_SByte(writer, m_pos);
			MessageSerializer.Write_String(writer, m_content);
			MessageSerializer.Write_Int32(writer, m_color);
			MessageSerializer.Write_Int64(writer, m_afterSecondStart);
			MessageSerializer.Write_Int64(writer, m_duration);
			MessageSerializer.Write_Int32(writer, m_interval);
			return (int)(writer.BaseStream.Position - oldPos);
		}

		/// <summary>
		/// Overwrites every field from the reader in the order Serialize wrote them and returns the
		/// number of bytes consumed, measured from the reader's underlying stream position.
		/// </summary>
		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_Int64(reader);
			m_type = MessageSerializer.Read_SByte(reader);
			m_pos = MessageSerializer.Read_SByte(reader);
			// The string sits between fixed-width fields, so the integer fields after it are only
			// read correctly if Read_String consumes exactly what Write_String produced.
			m_content = MessageSerializer.Read_String(reader);
			m_color = MessageSerializer.Read_Int32(reader);
			m_afterSecondStart = MessageSerializer.Read_Int64(reader);
			m_duration = MessageSerializer.Read_Int64(reader);
			m_interval = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Request whose body is only the m_md5 string. No other field is sent.
	/// </summary>
	public class U2GS_NoticeRequest : BaseMessage		//公告
	{
		public const MessageType ID = MessageType.MSG_U2GS_NoticeRequest;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			// The field is empty by default, so an unset instance still writes a valid string
			// value.
			MessageSerializer.Write_String(writer, m_md5);
			return (int)(writer.BaseStream.Position - oldPos);
		}
		public string m_md5 = string.Empty;
	}
	/// <summary>
	/// Response made of a signed result byte followed by a list of NoticeInfo records.
	/// </summary>
	public class GS2U_NoticeResponse : BaseMessage		//公告
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeResponse;
		public sbyte m_result;
		/// <summary>
		/// Null until Deserialize replaces it with whatever ReadList_NoticeInfo returns. Code that
		/// reads it before deserialisation sees null.
		/// </summary>
		public System.Collections.Generic.List<NoticeInfo> m_noticeList = null;

		/// <summary>
		/// Factory for the incoming direction: creates a blank instance, fills it from the reader
		/// and returns it typed as the base class. The byte count from Deserialize is dropped here.
		/// </summary>
		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_NoticeResponse retMsg = new GS2U_NoticeResponse();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			// The result byte comes first and the list second. Swapping these two reads would
			// treat the list's leading bytes as the result.
			m_result = MessageSerializer.Read_SByte(reader);
			m_noticeList = MessageSerializer.ReadList_NoticeInfo(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}

	}
	/// <summary>
	/// Carries a list of NoticeInfo entries read with the same helper as GS2U_NoticeResponse, but
	/// with no leading result byte.
	/// </summary>
	public class GS2U_NoticeAdd : BaseMessage		//公告
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeAdd;
		public System.Collections.Generic.List<NoticeInfo> m_notice = null;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_NoticeAdd retMsg = new GS2U_NoticeAdd();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			// The list is the entire body, so the returned count equals whatever
			// ReadList_NoticeInfo consumed.
			m_notice = MessageSerializer.ReadList_NoticeInfo(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}

	}
	/// <summary>
	/// Carries a list of 64-bit signed values, the same type as NoticeInfo.m_id.
	/// </summary>
	public class GS2U_NoticeDel : BaseMessage		//公告
	{
		public const MessageType ID = MessageType.MSG_GS2U_NoticeDel;
		public System.Collections.Generic.List<long> m_id = null;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_NoticeDel retMsg = new GS2U_NoticeDel();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_id = MessageSerializer.ReadList_Int64(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}

	}
	/// <summary>
	/// Request with an empty body; the type tag alone carries the meaning.
	/// </summary>
	public class U2GS_KillValueRequest : BaseMessage		//特殊地图击杀次数
	{
		public const MessageType ID = MessageType.MSG_U2GS_KillValueRequest;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			// Nothing is written between the two position reads, so this returns 0.
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Response holding one unsigned 16-bit value, which limits it to 0 through 65535.
	/// </summary>
	public class GS2U_KillValueResponse : BaseMessage		//特殊地图击杀次数
	{
		public const MessageType ID = MessageType.MSG_GS2U_KillValueResponse;
		public ushort m_killValue;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_KillValueResponse retMsg = new GS2U_KillValueResponse();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_killValue = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}

	}
	/// <summary>
	/// Carries a single unsigned 64-bit value in m_code.
	/// </summary>
	public class GS2U_KillPlayerResponse : BaseMessage		//玩家击杀
	{
		public const MessageType ID = MessageType.MSG_GS2U_KillPlayerResponse;
		public ulong m_code;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_KillPlayerResponse retMsg = new GS2U_KillPlayerResponse();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}

	}
	/// <summary>
	/// Carries a list of unsigned 32-bit values read by ReadList_UInt32.
	/// </summary>
	public class GS2U_ClearFightObject : BaseMessage		//清理战场怪物
	{
		public const MessageType ID = MessageType.MSG_GS2U_ClearFightObject;
		public System.Collections.Generic.List<uint> m_objs = null;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_ClearFightObject retMsg = new GS2U_ClearFightObject();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_objs = MessageSerializer.ReadList_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one unsigned 32-bit map id. The GS2U class of the same name reads an id of the same
	/// width back, ahead of its score.
	/// </summary>
	public class U2GS_RequestTargetCopyMapScore : BaseMessage		//请求目标副本地图评分
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestTargetCopyMapScore;
		public uint m_targetCopyMapID;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_targetCopyMapID);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads the echoed map id first and the score second. Both are unsigned 32-bit, so reversing
	/// the reads would still succeed but would silently swap the values.
	/// </summary>
	public class GS2U_RequestTargetCopyMapScore : BaseMessage		//获取目标副本地图评分
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestTargetCopyMapScore;
		public uint m_targetCopyMapID;
		public uint m_highestScore;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_RequestTargetCopyMapScore retMsg = new GS2U_RequestTargetCopyMapScore();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_targetCopyMapID = MessageSerializer.Read_UInt32(reader);
			m_highestScore = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one unsigned 16-bit count, limited to 0 through 65535.
	/// </summary>
	public class U2GS_PlayerAwakenUseItem : BaseMessage		//角色觉醒
	{
		public const MessageType ID = MessageType.MSG_U2GS_PlayerAwakenUseItem;
		public ushort m_num;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_num);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads two signed bytes and then an unsigned 16-bit value, in that order. m_type and
	/// m_awakenLevel are each limited to -128 through 127.
	/// </summary>
	public class GS2U_PlayerAwakenInfo : BaseMessage		//角色觉醒
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAwakenInfo;
		public sbyte m_type;
		public sbyte m_awakenLevel;
		public ushort m_itemNum;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_PlayerAwakenInfo retMsg = new GS2U_PlayerAwakenInfo();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_SByte(reader);
			m_awakenLevel = MessageSerializer.Read_SByte(reader);
			m_itemNum = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Carries a single unsigned 32-bit value in m_time, read with Read_UInt32.
	/// </summary>
	public class GS2U_SyncServerTime : BaseMessage		//服务器时间同步
	{
		public const MessageType ID = MessageType.MSG_GS2U_SyncServerTime;
		public uint m_time;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_SyncServerTime retMsg = new GS2U_SyncServerTime();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Request with no body; Serialize returns 0.
	/// </summary>
	public class U2GS_GetMapLevel : BaseMessage		//请求地图等级
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetMapLevel;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Response carrying one unsigned 32-bit value in m_level.
	/// </summary>
	public class GS2U_MapLevel : BaseMessage		//地图等级
	{
		public const MessageType ID = MessageType.MSG_GS2U_MapLevel;
		public uint m_level;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_MapLevel retMsg = new GS2U_MapLevel();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_level = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Server message carrying one unsigned 32-bit id.
	/// </summary>
	public class GS2U_PlotDialogue : BaseMessage		//剧情动画
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlotDialogue;
		public uint m_id;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_PlotDialogue retMsg = new GS2U_PlotDialogue();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reply with an empty body. Its type tag is the only content, and Serialize returns 0.
	/// </summary>
	public class U2GS_PlotDialogueEnd : BaseMessage		//剧情动画
	{
		public const MessageType ID = MessageType.MSG_U2GS_PlotDialogueEnd;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads a 64-bit value and then a 32-bit value. Unlike the echoed map id above, these two have
	/// different widths, so a misordered read would also shift every later byte.
	/// </summary>
	public class GS2U_ChangeCamp : BaseMessage		//改变阵营
	{
		public const MessageType ID = MessageType.MSG_GS2U_ChangeCamp;
		public ulong m_code;
		public uint m_camp;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_ChangeCamp retMsg = new GS2U_ChangeCamp();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			m_camp = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads a map id followed by two single-precision floats in x-then-y order.
	/// </summary>
	public class GS2U_returnFriendPos : BaseMessage		//归来好友位置
	{
		public const MessageType ID = MessageType.MSG_GS2U_returnFriendPos;
		public uint m_mapID;
		public float m_x;
		public float m_y;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_returnFriendPos retMsg = new GS2U_returnFriendPos();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt32(reader);
			m_x = MessageSerializer.Read_Single(reader);
			m_y = MessageSerializer.Read_Single(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one unsigned 64-bit value in m_targetCode.
	/// </summary>
	public class U2GS_QueryTargetObject : BaseMessage		//新手引导查询目标对象
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryTargetObject;
		public ulong m_targetCode;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_targetCode);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Writes the 64-bit field before the 16-bit one. The server must read them in that order, and
	/// m_activeID is limited to 0 through 65535.
	/// </summary>
	public class U2GS_EnterActiveMap : BaseMessage		//请求进入活动地图
	{
		public const MessageType ID = MessageType.MSG_U2GS_EnterActiveMap;
		public ulong m_npcCode;
		public ushort m_activeID;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_npcCode);
			MessageSerializer.Write_UInt16(writer, m_activeID);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends two unsigned 32-bit values, m_type and then m_grade.
	/// </summary>
	public class U2GS_RechargeGettingEvent : BaseMessage		//充值领取请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_RechargeGettingEvent;
		public uint m_type;
		public uint m_grade;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_grade);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends a single unsigned 32-bit m_type.
	/// </summary>
	public class U2GS_MonthCardGettingEvent : BaseMessage		//领取月卡每日收益
	{
		public const MessageType ID = MessageType.MSG_U2GS_MonthCardGettingEvent;
		public uint m_type;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_type);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads one unsigned byte, so m_remainDays ranges from 0 to 255.
	/// </summary>
	public class GS2U_MonthCardEndTips : BaseMessage		//月卡到期提示
	{
		public const MessageType ID = MessageType.MSG_GS2U_MonthCardEndTips;
		public byte m_remainDays;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_MonthCardEndTips retMsg = new GS2U_MonthCardEndTips();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_remainDays = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends two unsigned 32-bit values, the cost id and then the count.
	/// </summary>
	public class U2GS_Buy4System : BaseMessage		//通用购买请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_Buy4System;
		public uint m_costID;
		public uint m_number;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_costID);
			MessageSerializer.Write_UInt32(writer, m_number);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Writes two unsigned 32-bit values and then a string. m_eventArgs defaults to empty, so an
	/// event without arguments still writes a string value.
	/// </summary>
	public class U2GS_RecClientEvent : BaseMessage		//接受客户端通知事件
	{
		public const MessageType ID = MessageType.MSG_U2GS_RecClientEvent;
		public uint m_eventID;
		public uint m_eventTime;
		public string m_eventArgs = string.Empty;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_eventID);
			MessageSerializer.Write_UInt32(writer, m_eventTime);
			MessageSerializer.Write_String(writer, m_eventArgs);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Record that both writes and reads itself: one 64-bit id followed by three unsigned 32-bit
	/// values. It is the element type of GS2U_CopyMapStatHurtList.
	/// </summary>
	public class CopyMapStatHurt : SerializeAble
	{
		public ulong m_roleID;
		public uint m_beHurt;
		public uint m_playerHurt;
		public uint m_petHurt;

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt32(writer, m_beHurt);
			MessageSerializer.Write_UInt32(writer, m_playerHurt);
			MessageSerializer.Write_UInt32(writer, m_petHurt);
			return (int)(writer.BaseStream.Position - oldPos);
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			// Reads in the same order Serialize writes. The three 32-bit fields share a type, so a
			// reordering would not fail but would assign values to the wrong fields.
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_beHurt = MessageSerializer.Read_UInt32(reader);
			m_playerHurt = MessageSerializer.Read_UInt32(reader);
			m_petHurt = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Response whose whole body is a list of CopyMapStatHurt records. m_statList stays null until
	/// Deserialize runs.
	/// </summary>
	public class GS2U_CopyMapStatHurtList : BaseMessage		//结算副本统计
	{
		public const MessageType ID = MessageType.MSG_GS2U_CopyMapStatHurtList;
		public System.Collections.Generic.List<CopyMapStatHurt> m_statList = null;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_CopyMapStatHurtList retMsg = new GS2U_CopyMapStatHurtList();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_statList = MessageSerializer.ReadList_CopyMapStatHurt(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one signed 16-bit value, so m_vipLevel is limited to -32768 through 32767.
	/// </summary>
	public class U2GS_GetVipReward : BaseMessage		//领取Vip奖励请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetVipReward;
		public short m_vipLevel;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Int16(writer, m_vipLevel);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Request with no body; Serialize returns 0.
	/// </summary>
	public class U2GS_ResetPosToRevivePt : BaseMessage		//回复活点请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_ResetPosToRevivePt;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one Boolean written through Write_Boolean.
	/// </summary>
	public class U2GS_StartMeditation : BaseMessage		//打坐开始
	{
		public const MessageType ID = MessageType.MSG_U2GS_StartMeditation;
		public bool m_istart;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Boolean(writer, m_istart);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one unsigned byte, limited to 0 through 255.
	/// </summary>
	public class U2GS_GetLeavedExp : BaseMessage		//领取剩余经验
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetLeavedExp;
		public byte m_getType;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_getType);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Request with no body; Serialize returns 0.
	/// </summary>
	public class U2GS_CopyChat : BaseMessage		//副本发送聊天
	{
		public const MessageType ID = MessageType.MSG_U2GS_CopyChat;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends a 64-bit role id and then a string name. The name defaults to empty so it is never
	/// null unless a caller assigns null.
	/// </summary>
	public class U2GS_ChangeName : BaseMessage		//改名请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_ChangeName;
		public ulong m_roleID;
		public string m_name = string.Empty;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_name);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads the role id, the name and an unsigned 32-bit error code in that order. Because the
	/// string comes before the error code, a mismatch in string encoding would corrupt the code.
	/// </summary>
	public class GS2U_ChangeNameResult : BaseMessage		//改名结果
	{
		public const MessageType ID = MessageType.MSG_GS2U_ChangeNameResult;
		public ulong m_roleID;
		public string m_name = string.Empty;
		public uint m_errorCode;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_ChangeNameResult retMsg = new GS2U_ChangeNameResult();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_errorCode = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Record of two unsigned 16-bit values, an item id and a number, each limited to 0 through
	/// 65535. It is the element type of RewardUpdateResource.m_rewardList.
	/// </summary>
	public class UpdateReward : SerializeAble
	{
		public ushort m_itemid;
		public ushort m_number;

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - oldPos);
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_number = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Record nesting a list of UpdateReward inside another serialisable record. It is itself the
	/// element type of GS2U_GetRewardUpdateResource.m_resultList.
	/// </summary>
	public class RewardUpdateResource : SerializeAble
	{
		public byte m_count;
		public bool m_flag;
		public System.Collections.Generic.List<UpdateReward> m_rewardList = null;

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_count);
			MessageSerializer.Write_Boolean(writer, m_flag);
			// The list is written last, after the byte and the flag. m_rewardList starts as null,
			// so callers building one to send must assign it first.
			MessageSerializer.WriteList_UpdateReward(writer, m_rewardList);
			return (int)(writer.BaseStream.Position - oldPos);
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_count = MessageSerializer.Read_Byte(reader);
			m_flag = MessageSerializer.Read_Boolean(reader);
			// Reads the byte, the flag and then the nested list in the order Serialize writes
			// them; the returned count includes every UpdateReward element consumed.
			m_rewardList = MessageSerializer.ReadList_UpdateReward(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Response whose body is a list of RewardUpdateResource records, each carrying its own inner
	/// list of rewards.
	/// </summary>
	public class GS2U_GetRewardUpdateResource : BaseMessage		//返回更新领取记录
	{
		public const MessageType ID = MessageType.MSG_GS2U_GetRewardUpdateResource;
		public System.Collections.Generic.List<RewardUpdateResource> m_resultList = null;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_GetRewardUpdateResource retMsg = new GS2U_GetRewardUpdateResource();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_resultList = MessageSerializer.ReadList_RewardUpdateResource(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Sends one unsigned byte, the same width as RewardUpdateResource.m_count.
	/// </summary>
	public class U2GS_GetUpdateReward : BaseMessage		//领取更新返回请求
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetUpdateReward;
		public byte m_count;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_count);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Server message with no body. Create still calls Deserialize, which reads nothing and returns
	/// 0.
	/// </summary>
	public class GS2U_PlayerInitEnd : BaseMessage		//登陆初始化结束
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerInitEnd;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_PlayerInitEnd retMsg = new GS2U_PlayerInitEnd();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Writes two unsigned 32-bit values and then one unsigned byte, in that order.
	/// </summary>
	public class U2GS_WingRise : BaseMessage		//羽翼升级
	{
		public const MessageType ID = MessageType.MSG_U2GS_WingRise;
		public uint m_itemID;
		public uint m_itemNum;
		public byte m_firstBind;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt32(writer, m_itemNum);
			MessageSerializer.Write_Byte(writer, m_firstBind);
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Reads an unsigned 32-bit item id and then a signed 32-bit change, so m_expChange can be
	/// negative.
	/// </summary>
	public class GS2U_WingRise : BaseMessage		//羽翼升级
	{
		public const MessageType ID = MessageType.MSG_GS2U_WingRise;
		public uint m_itemID;
		public int m_expChange;

		static public BaseMessage Create(System.IO.BinaryReader s)
		{
			GS2U_WingRise retMsg = new GS2U_WingRise();
			retMsg.Deserialize(s);
			return retMsg;
		}

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Deserialize(System.IO.BinaryReader reader)
		{
			long oldPos = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt32(reader);
			m_expChange = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - oldPos);
		}
	}
	/// <summary>
	/// Request with no body; the type tag alone is sent, and Serialize returns 0.
	/// </summary>
	public class U2GS_WingRiseOneTouch : BaseMessage		//羽翼一键升级
	{
		public const MessageType ID = MessageType.MSG_U2GS_WingRiseOneTouch;

		override public MessageType GetId()
		{
			return ID;
		}

		override public int Serialize(System.IO.BinaryWriter writer)
		{
			long oldPos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldPos);
		}
	}
};
