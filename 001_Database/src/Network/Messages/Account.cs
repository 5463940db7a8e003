/*
 * Defines the binary bodies of the guild buff, guild task, impeachment, expedition map and
 * role-based guild lookup messages. Each class writes or reads its fields in a fixed order through
 * MessageSerializer helpers. Record types derived from SerializeAble, such as GuildBuff or
 * ExpeditionPointInfo, implement both directions and sit inside message bodies as single values or
 * as lists handled by the matching ReadList_ or WriteList_ helper. Every U2GS class here overrides
 * only Serialize and is filled in by the caller before it is written. All GS2U classes but
 * GS2U_QueryImpeachInfo override only Deserialize and are built by a static Create from a
 * BinaryReader. Every Serialize and Deserialize returns its own size, measured as the change in
 * the underlying stream position.
 */
using System.Collections.Generic;
using System.IO;
namespace Network.Messages
{
	/// <summary>
	/// Record carried in the GS2U_GuildBuff list. Serialize and Deserialize walk m_confId, m_buffID
	/// and m_getFlag in the same order. A change to one method must be mirrored in the other, or
	/// every later field and list element is read from the wrong offset.
	/// </summary>
	public class GuildBuff : SerializeAble
	{
		public uint m_confId = 0;
		public uint m_buffID = 0;
		public byte m_getFlag = 0;
		public override int Serialize(BinaryWriter writer)
		{
			// Takes the position before writing, so the return value counts only this record's
			// bytes. For example, a start of 40 and an end of 49 returns 9. Reading
			// BaseStream.Position requires a stream that supports seeking; otherwise .NET throws
			// NotSupportedException.
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_confId);
            MessageSerializer.Write_UInt32(writer, m_buffID);
            MessageSerializer.Write_Byte(writer, m_getFlag);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			// Reads from wherever the reader's stream currently stands, so the caller must have
			// positioned it at the start of this record. The returned count tells the caller how
			// far the stream advanced.
			long start = reader.BaseStream.Position;
            m_confId = MessageSerializer.Read_UInt32(reader);
            m_buffID = MessageSerializer.Read_UInt32(reader);
            m_getFlag = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Server-to-client body made of one list of GuildBuff. It overrides Deserialize and not
	/// Serialize.
	/// </summary>
	public class GS2U_GuildBuff : BaseMessage
	{
		/// <summary>
		/// The new modifier hides an ID member inherited from BaseMessage, so the constant can be
		/// read from the type without an instance. It must stay equal to the value GetId returns.
		/// </summary>
		public new const MessageType ID = MessageType.MSG_GS2U_GuildBuff;
		/// <summary>
		/// Has no initializer, so it stays null until Deserialize assigns the list that
		/// ReadList_GuildBuff returns.
		/// </summary>
		public List<GuildBuff> m_buff;
		/// <summary>
		/// Constructs the message, fills it from the reader's current position and returns it typed
		/// as BaseMessage. The byte count from Deserialize is dropped, so a caller that needs the
		/// consumed length must compare stream positions itself.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBuff ret = new GS2U_GuildBuff();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Returns the same constant as ID, so code holding only a BaseMessage reference can still
		/// tell which type it has.
		/// </summary>
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildBuff;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            // The whole body is this one list; ReadList_GuildBuff decides how the element count is
            // encoded.
            m_buff = MessageSerializer.ReadList_GuildBuff(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Client request carrying one configuration id. The caller sets m_confId and then writes it.
	/// </summary>
	public class U2GS_BuyGuildBuff : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_BuyGuildBuff;
		public uint m_confId = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyGuildBuff;
		}
		/// <summary>
		/// Writes only m_confId, so the body is exactly what Write_UInt32 emits for that value.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Same body layout as U2GS_BuyGuildBuff, a single m_confId, but a different message id, so
	/// only the id tells the two requests apart.
	/// </summary>
	public class U2GS_getGuildBuff : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_getGuildBuff;
		public uint m_confId = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_getGuildBuff;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Record whose size depends on m_roleName, because a string sits between the fixed-width
	/// fields. Deserialize must read the name after m_roleID and before m_buyTime, as Serialize
	/// writes it, or the remaining fields misalign.
	/// </summary>
	public class GuildBuffRole : SerializeAble
	{
		public ulong m_roleID = 0;
		/// <summary>
		/// Starts as string.Empty rather than null, so a record written without setting a name
		/// still passes a non-null string to Write_String.
		/// </summary>
		public string m_roleName = string.Empty;
		public ulong m_buyTime = 0;
		public uint m_confId = 0;
		public uint m_buffID = 0;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt64(writer, m_buyTime);
            MessageSerializer.Write_UInt32(writer, m_confId);
            MessageSerializer.Write_UInt32(writer, m_buffID);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            // The variable-length name is read second; every later field's offset depends on how
            // many bytes Read_String consumed here.
            m_roleName = MessageSerializer.Read_String(reader);
            m_buyTime = MessageSerializer.Read_UInt64(reader);
            m_confId = MessageSerializer.Read_UInt32(reader);
            m_buffID = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Server-to-client body made of one list of GuildBuffRole records.
	/// </summary>
	public class GS2U_GuildBuffRole : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_GuildBuffRole;
		/// <summary>
		/// Null until Deserialize runs; reading it on a freshly constructed instance yields null,
		/// not an empty list.
		/// </summary>
		public List<GuildBuffRole> m_bgrs;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBuffRole ret = new GS2U_GuildBuffRole();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildBuffRole;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_bgrs = MessageSerializer.ReadList_GuildBuffRole(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//申请公会任务
	public class U2GS_RequestGuildTask : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_RequestGuildTask;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildTask;
		}
		/// <summary>
		/// Nothing is written between the two position reads, so this returns 0 and the request is
		/// told apart from others only by its id.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//检查公会奖励
	public class U2GS_GuildReward : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_GuildReward;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GuildReward;
		}
		/// <summary>
		/// Empty body like U2GS_RequestGuildTask: Serialize writes nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//召唤结盟怪物
	public class U2GS_SummonMonster : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_SummonMonster;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SummonMonster;
		}
		/// <summary>
		/// Empty body; the returned length is always 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//接受公会任务
	public class U2GS_AcceptGuildTask : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_AcceptGuildTask;
		/// <summary>
		/// One-byte task selector. U2GS_GiveUpGuildTask, U2GS_GetGuildHomeReward and the GuildTask
		/// record also carry a byte named m_taskType.
		/// </summary>
		public byte m_taskType = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AcceptGuildTask;
		}
		/// <summary>
		/// Writes the single m_taskType byte, so a default-constructed request sends 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//放弃公会任务
	public class U2GS_GiveUpGuildTask : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_GiveUpGuildTask;
		/// <summary>
		/// Same one-byte layout as U2GS_AcceptGuildTask; only the message id differs.
		/// </summary>
		public byte m_taskType = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GiveUpGuildTask;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Largest record here: thirteen fields of mixed widths, including two strings. The write and
	/// read sequences must match field by field. For example, reading m_taskID with Read_UInt32
	/// instead of Read_UInt16 would shift m_targetGuildID and every field after it.
	/// </summary>
	public class GuildTask : SerializeAble
	{
		public byte m_taskType = 0;
		public byte m_taskState = 0;
		/// <summary>
		/// m_curTimes and m_maxTimes are independent ushorts; nothing here keeps m_curTimes at or
		/// below m_maxTimes.
		/// </summary>
		public ushort m_curTimes = 0;
		public ushort m_maxTimes = 0;
		public uint m_accCDTime = 0;
		/// <summary>
		/// A ushort placed between the uint m_accCDTime and the ulong m_targetGuildID; its width on
		/// the wire comes from Write_UInt16 and Read_UInt16.
		/// </summary>
		public ushort m_taskID = 0;
		public ulong m_targetGuildID = 0;
		public string m_targetGuildName = string.Empty;
		public ulong m_targetPlayerRoleID = 0;
		public string m_targetPLayerName = string.Empty;
		/// <summary>
		/// Three plain uint slots written after both strings; this class gives them no meaning
		/// beyond their order.
		/// </summary>
		public uint m_number1 = 0;
		public uint m_number2 = 0;
		public uint m_number3 = 0;
		/// <summary>
		/// The order is type, state, counters, cooldown, task id, target guild id and name, target
		/// role id and name, then the three numbers. Deserialize repeats this order exactly.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_taskType);
            MessageSerializer.Write_Byte(writer, m_taskState);
            MessageSerializer.Write_UInt16(writer, m_curTimes);
            MessageSerializer.Write_UInt16(writer, m_maxTimes);
            MessageSerializer.Write_UInt32(writer, m_accCDTime);
            MessageSerializer.Write_UInt16(writer, m_taskID);
            MessageSerializer.Write_UInt64(writer, m_targetGuildID);
            MessageSerializer.Write_String(writer, m_targetGuildName);
            MessageSerializer.Write_UInt64(writer, m_targetPlayerRoleID);
            MessageSerializer.Write_String(writer, m_targetPLayerName);
            MessageSerializer.Write_UInt32(writer, m_number1);
            MessageSerializer.Write_UInt32(writer, m_number2);
            MessageSerializer.Write_UInt32(writer, m_number3);
			return (int)(writer.BaseStream.Position - start);
		}
		/// <summary>
		/// Reassigns every field, including both strings, so an instance can be reused for another
		/// record without stale values remaining.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_taskType = MessageSerializer.Read_Byte(reader);
            m_taskState = MessageSerializer.Read_Byte(reader);
            m_curTimes = MessageSerializer.Read_UInt16(reader);
            m_maxTimes = MessageSerializer.Read_UInt16(reader);
            m_accCDTime = MessageSerializer.Read_UInt32(reader);
            m_taskID = MessageSerializer.Read_UInt16(reader);
            m_targetGuildID = MessageSerializer.Read_UInt64(reader);
            m_targetGuildName = MessageSerializer.Read_String(reader);
            m_targetPlayerRoleID = MessageSerializer.Read_UInt64(reader);
            m_targetPLayerName = MessageSerializer.Read_String(reader);
            m_number1 = MessageSerializer.Read_UInt32(reader);
            m_number2 = MessageSerializer.Read_UInt32(reader);
            m_number3 = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Server-to-client body made of one list of GuildTask records.
	/// </summary>
	public class GS2U_GuildTask : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_GuildTask;
		/// <summary>
		/// Null until Deserialize assigns it.
		/// </summary>
		public List<GuildTask> m_tasks;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildTask ret = new GS2U_GuildTask();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildTask;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_tasks = MessageSerializer.ReadList_GuildTask(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//进入公会领地
	public class U2GS_EnterGuildHome : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_EnterGuildHome;
		/// <summary>
		/// The ulong guild id of the home to enter, written with Write_UInt64 as the only body
		/// field.
		/// </summary>
		public ulong m_targetGuildID = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EnterGuildHome;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_targetGuildID);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//领取领地奖励
	public class U2GS_GetGuildHomeReward : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_GetGuildHomeReward;
		/// <summary>
		/// Single byte written as the whole body; a default-constructed request sends 0.
		/// </summary>
		public byte m_taskType = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GetGuildHomeReward;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//弹劾开始
	//召唤血玺
	public class U2GS_SummonHX : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_SummonHX;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SummonHX;
		}
		/// <summary>
		/// Empty body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//弹劾会长
	public class U2GS_ImpeachCreater : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_ImpeachCreater;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ImpeachCreater;
		}
		/// <summary>
		/// Empty body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//同意弹劾会长
	public class U2GS_SupportImpeachCreater : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_SupportImpeachCreater;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SupportImpeachCreater;
		}
		/// <summary>
		/// Empty body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//请求弹劾信息
	public class GS2U_QueryImpeachInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_QueryImpeachInfo;
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryImpeachInfo;
		}
		/// <summary>
		/// Unlike the other GS2U classes here, this one overrides Serialize instead of Deserialize
		/// and has no Create. Its body is empty, so Serialize returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//弹劾信息反馈
	public class GS2U_ImpeachInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ImpeachInfo;
		/// <summary>
		/// m_canImpeach and m_supportNumber are single bytes, so m_supportNumber ranges from 0 to
		/// 255.
		/// </summary>
		public byte m_canImpeach = 0;
		public byte m_supportNumber = 0;
		public ulong m_impeacherID = 0;
		public string m_impeacherName = string.Empty;
		/// <summary>
		/// Read last, as a ulong, after the variable-length m_impeacherName.
		/// </summary>
		public ulong m_impeacheLeftTime = 0;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ImpeachInfo ret = new GS2U_ImpeachInfo();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ImpeachInfo;
		}
		/// <summary>
		/// Reads two bytes, the impeacher id, the name and then the remaining time. A misread name
		/// length would corrupt m_impeacheLeftTime.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_canImpeach = MessageSerializer.Read_Byte(reader);
            m_supportNumber = MessageSerializer.Read_Byte(reader);
            m_impeacherID = MessageSerializer.Read_UInt64(reader);
            m_impeacherName = MessageSerializer.Read_String(reader);
            m_impeacheLeftTime = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Per-map record carried in GS2U_ExpeditionMapInfoList, with both a guild id and a guild name
	/// alongside the counts.
	/// </summary>
	public class ExpeditionMapInfo : SerializeAble
	{
		public uint m_mapid = 0;
		public ulong m_guildID = 0;
		public string m_guildName = string.Empty;
		public ushort m_onlineNumber = 0;
		public ushort m_queueNumber = 0;
		/// <summary>
		/// Stored as a byte and written last.
		/// </summary>
		public byte m_isGetReward = 0;
		/// <summary>
		/// Writes the map id, guild id, guild name, online count, queue count and flag. Deserialize
		/// reads them back in that order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapid);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.Write_String(writer, m_guildName);
            MessageSerializer.Write_UInt16(writer, m_onlineNumber);
            MessageSerializer.Write_UInt16(writer, m_queueNumber);
            MessageSerializer.Write_Byte(writer, m_isGetReward);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapid = MessageSerializer.Read_UInt32(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_onlineNumber = MessageSerializer.Read_UInt16(reader);
            m_queueNumber = MessageSerializer.Read_UInt16(reader);
            m_isGetReward = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//请求远征的地图信息
	public class U2GS_QueryExpeditionMapInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_QueryExpeditionMapInfo;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryExpeditionMapInfo;
		}
		/// <summary>
		/// Empty request body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//远征的地图信息
	public class GS2U_ExpeditionMapInfoList : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionMapInfoList;
		/// <summary>
		/// Null until Deserialize assigns it from ReadList_ExpeditionMapInfo.
		/// </summary>
		public List<ExpeditionMapInfo> m_mapInfoList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionMapInfoList ret = new GS2U_ExpeditionMapInfoList();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionMapInfoList;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapInfoList = MessageSerializer.ReadList_ExpeditionMapInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Shares m_mapid, m_onlineNumber and m_queueNumber with ExpeditionMapInfo but has no guild or
	/// reward fields. The two layouts are not interchangeable on the wire, because the field
	/// sequences differ.
	/// </summary>
	public class ExpeditionGlobalMapInfo : SerializeAble
	{
		public uint m_mapid = 0;
		public ushort m_onlineNumber = 0;
		public ushort m_queueNumber = 0;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapid);
            MessageSerializer.Write_UInt16(writer, m_onlineNumber);
            MessageSerializer.Write_UInt16(writer, m_queueNumber);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapid = MessageSerializer.Read_UInt32(reader);
            m_onlineNumber = MessageSerializer.Read_UInt16(reader);
            m_queueNumber = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//请求远征的全局地图信息
	public class U2GS_QueryExpeditionGlobalMapInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_QueryExpeditionGlobalMapInfo;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryExpeditionGlobalMapInfo;
		}
		/// <summary>
		/// Empty request body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//远征的全局地图信息
	public class GS2U_ExpeditionGlobalMapInfoList : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionGlobalMapInfoList;
		/// <summary>
		/// Read before the list, so it comes first in the body.
		/// </summary>
		public uint m_leftSeconds = 0;
		public List<ExpeditionGlobalMapInfo> m_mapInfoList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionGlobalMapInfoList ret = new GS2U_ExpeditionGlobalMapInfoList();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionGlobalMapInfoList;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            // The leading uint must be consumed here before the list; otherwise
            // ReadList_ExpeditionGlobalMapInfo would treat those bytes as the list's start.
            m_leftSeconds = MessageSerializer.Read_UInt32(reader);
            m_mapInfoList = MessageSerializer.ReadList_ExpeditionGlobalMapInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Guild and score record used in three places: as a single value and as list elements in
	/// GS2U_ExpeditionMapBattleInfoList, and as list elements inside ExpeditionFinalInfo.
	/// </summary>
	public class ExpeditionGuildBattleInfo : SerializeAble
	{
		public ulong m_guildID = 0;
		public string m_guildName = string.Empty;
		public ulong m_guildScore = 0;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.Write_String(writer, m_guildName);
            MessageSerializer.Write_UInt64(writer, m_guildScore);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_guildScore = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Record for one indexed point on an expedition map, with the guild id and name recorded
	/// against it.
	/// </summary>
	public class ExpeditionPointInfo : SerializeAble
	{
		public ushort m_pointIndex = 0;
		public ulong m_guildID = 0;
		public string m_guildName = string.Empty;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_pointIndex);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.Write_String(writer, m_guildName);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_pointIndex = MessageSerializer.Read_UInt16(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_guildName = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//请求远征的地图战场信息
	public class U2GS_QueryExpeditionMapBattleInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_QueryExpeditionMapBattleInfo;
		/// <summary>
		/// uint map id, the only body field, written with Write_UInt32.
		/// </summary>
		public uint m_mapid = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryExpeditionMapBattleInfo;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapid);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//远征的地图战场信息
	public class GS2U_ExpeditionMapBattleInfoList : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionMapBattleInfoList;
		public uint m_mapid = 0;
		public ulong m_selfScore = 0;
		/// <summary>
		/// Read as one record with no count in front of it, unlike the two lists that follow it.
		/// </summary>
		public ExpeditionGuildBattleInfo m_selfGuildBattleInfo;
		public List<ExpeditionPointInfo> m_pointInfoList;
		public List<ExpeditionGuildBattleInfo> m_topGuildInfoList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionMapBattleInfoList ret = new GS2U_ExpeditionMapBattleInfoList();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionMapBattleInfoList;
		}
		/// <summary>
		/// Reads the map id, own score, own guild record, the point list and then the top guild
		/// list. Both lists are null until this runs.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapid = MessageSerializer.Read_UInt32(reader);
            m_selfScore = MessageSerializer.Read_UInt64(reader);
            m_selfGuildBattleInfo = MessageSerializer.Read_ExpeditionGuildBattleInfo(reader);
            m_pointInfoList = MessageSerializer.ReadList_ExpeditionPointInfo(reader);
            m_topGuildInfoList = MessageSerializer.ReadList_ExpeditionGuildBattleInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//玩家请求显示自己的位置
	public class U2GS_ExpeditionBroadcastPos : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_ExpeditionBroadcastPos;
		/// <summary>
		/// ushort written as the whole body. GS2U_ExpeditionBroadcastPos returns a field of the
		/// same type and name along with a name and coordinates.
		/// </summary>
		public ushort m_type = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ExpeditionBroadcastPos;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_type);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//玩家请求显示自己的位置
	public class GS2U_ExpeditionBroadcastPos : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionBroadcastPos;
		public ushort m_type = 0;
		public string m_broadcasterName = string.Empty;
		/// <summary>
		/// m_x and m_y are filled by Read_Single in Deserialize and default to 0.
		/// </summary>
		public float m_x = 0;
		public float m_y = 0;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionBroadcastPos ret = new GS2U_ExpeditionBroadcastPos();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionBroadcastPos;
		}
		/// <summary>
		/// Reads the type, the broadcaster's name, then x and y. The floats come after the
		/// variable-length name, so their offsets depend on it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_UInt16(reader);
            m_broadcasterName = MessageSerializer.Read_String(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	/// <summary>
	/// Record that itself contains a list, so one element of GS2U_ExpeditionFinalInfo holds a
	/// nested list of ExpeditionGuildBattleInfo.
	/// </summary>
	public class ExpeditionFinalInfo : SerializeAble
	{
		public uint m_mapid = 0;
		/// <summary>
		/// Has no initializer; it stays null until Deserialize assigns it or a caller sets it
		/// before Serialize.
		/// </summary>
		public List<ExpeditionGuildBattleInfo> m_topGuildInfoList;
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapid);
            // Writes the map id first, then hands the whole list to
            // WriteList_ExpeditionGuildBattleInfo, matching the read order in Deserialize.
            MessageSerializer.WriteList_ExpeditionGuildBattleInfo(writer, m_topGuildInfoList);
			return (int)(writer.BaseStream.Position - start);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapid = MessageSerializer.Read_UInt32(reader);
            m_topGuildInfoList = MessageSerializer.ReadList_ExpeditionGuildBattleInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//玩家请求结算信息
	public class U2GS_QueryExpeditionFinalInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_QueryExpeditionFinalInfo;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryExpeditionFinalInfo;
		}
		/// <summary>
		/// Empty request body; returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//玩家请求结算信息
	public class GS2U_ExpeditionFinalInfo : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionFinalInfo;
		public ulong m_selfTotalScore = 0;
		/// <summary>
		/// Null until Deserialize assigns it.
		/// </summary>
		public List<ExpeditionFinalInfo> m_finalInfoList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionFinalInfo ret = new GS2U_ExpeditionFinalInfo();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionFinalInfo;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_selfTotalScore = MessageSerializer.Read_UInt64(reader);
            // Each element of this list carries its own list, so decoding descends two levels:
            // ExpeditionFinalInfo, then ExpeditionGuildBattleInfo.
            m_finalInfoList = MessageSerializer.ReadList_ExpeditionFinalInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//玩家请求每日奖励
	public class U2GS_GiveMeExpeditionRewardEverDay : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_GiveMeExpeditionRewardEverDay;
		/// <summary>
		/// uint map id written as the whole body.
		/// </summary>
		public uint m_mapid = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GiveMeExpeditionRewardEverDay;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapid);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//远征的女王状态
	public class GS2U_ExpeditionQuenenState : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_ExpeditionQuenenState;
		/// <summary>
		/// The body is just this uint, read by Deserialize.
		/// </summary>
		public uint m_mapid = 0;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExpeditionQuenenState ret = new GS2U_ExpeditionQuenenState();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExpeditionQuenenState;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_mapid = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//根据角色ID请求公会信息
	public class U2GS_QueryGuildInfoByRoleID_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_QueryGuildInfoByRoleID_Request;
		/// <summary>
		/// ulong role id written as the whole body with Write_UInt64.
		/// </summary>
		public ulong m_roleID = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryGuildInfoByRoleID_Request;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
			return (int)(writer.BaseStream.Position - start);
		}
	}
	//根据角色ID请求公会信息
	public class GS2U_QueryGuildInfoByRoleID_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_QueryGuildInfoByRoleID_Ack;
		/// <summary>
		/// Decoded as one record by Read_GuildInfo; it is null until Deserialize runs.
		/// </summary>
		public GuildInfo m_guildInfo;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryGuildInfoByRoleID_Ack ret = new GS2U_QueryGuildInfoByRoleID_Ack();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryGuildInfoByRoleID_Ack;
		}
		public override int Deserialize(BinaryReader reader)
		{
			long start = reader.BaseStream.Position;
            m_guildInfo = MessageSerializer.Read_GuildInfo(reader);
			return (int)(reader.BaseStream.Position - start);
		}
	}
	//请求公会神恩信息
	public class U2GS_Guild_GodBless_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_Guild_GodBless_Request;
		/// <summary>
		/// Single byte written as the whole body; a default-constructed request sends 0.
		/// </summary>
		public byte m_type = 0;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_Guild_GodBless_Request;
		}
		public override int Serialize(BinaryWriter writer)
		{
			long start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - start);
		}
	}
}
