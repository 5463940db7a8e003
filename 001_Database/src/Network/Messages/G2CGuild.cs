/*
 * Defines the guild messages this side sends and receives: donations, shop, prizes, guild battle,
 * war bidding, live war state, end-of-war rewards, guild skills and the guild buff request. Each
 * U2GS class only serializes: it writes its fields through MessageSerializer and returns the
 * number of bytes written. Each GS2U class only deserializes and has a static Create that builds
 * an instance from a BinaryReader. The SerializeAble records do both and are nested inside
 * messages through MessageSerializer's Read_/ReadList_ and WriteList_ helpers. In every method the
 * order of the calls is the wire layout, so reads and writes must stay in the same order as the
 * peer's.
 */
using System.Collections.Generic;
using System.IO;
using Common;

namespace Network.Messages
{
	//! \brief 帮会基本信息同步
	public class GS2U_DonateSuccess : BaseMessage
	{
		/// <summary>
		/// The constant and GetId name the same enum member; if one is changed, the other must
		/// change with it, or code keyed on ID and code keyed on GetId() will disagree.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_DonateSuccess;

		//! \brief //帮会ID
		public ulong m_guildID;

		//! \brief //帮会等级
		public byte m_guildLevel;

		//! \brief //当前帮会经验
		public uint m_nowExp;

		//! \brief //角色ID
		public ulong m_roleID;

		//! \brief //贡献度
		public uint m_contribute;

		/// <summary>
		/// Creates an empty message and fills it from the reader's current position, which must be
		/// the first byte of this message's body. The byte count that Deserialize returns is
		/// dropped here, so Create alone cannot tell whether the expected number of bytes was
		/// consumed.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DonateSuccess msg = new GS2U_DonateSuccess();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DonateSuccess;
		}

		/// <summary>
		/// Reads five fields in a fixed order. If each Read_ helper consumes its type's own width,
		/// a body of 8 (guild id) + 1 (level) + 4 (experience) + 8 (role id) + 4 (contribution) =
		/// 25 bytes returns 25.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			// Takes a snapshot of the stream position so the method can report the bytes it
			// consumed. BinaryReader.BaseStream.Position throws NotSupportedException on a stream
			// that cannot seek, so the reader must wrap a seekable stream such as a MemoryStream.
			long __pos = reader.BaseStream.Position;
			m_guildID = MessageSerializer.Read_UInt64(reader);

			m_guildLevel = MessageSerializer.Read_Byte(reader);

			m_nowExp = MessageSerializer.Read_UInt32(reader);

			m_roleID = MessageSerializer.Read_UInt64(reader);

			m_contribute = MessageSerializer.Read_UInt32(reader);

			// The long difference is cast to int. For single messages that is far below int's
			// range, and it equals the sum of what the reads above consumed.
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 打开帮会商店
	public class U2GS_OpenGuildShop : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OpenGuildShop;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OpenGuildShop;
		}

		/// <summary>
		/// The body is empty: nothing is written and the difference of the two identical positions
		/// is 0. The message is identified only by its type, which is why GetId is the only other
		/// override.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 领取帮会福利
	public class U2GS_GetGuildPrize : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetGuildPrize;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GetGuildPrize;
		}

		/// <summary>
		/// Empty body like the shop request: writes nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求报名公会对决
	public class U2GS_GuildBattleApply : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GuildBattleApply;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GuildBattleApply;
		}

		/// <summary>
		/// Writes no fields and returns 0, so the request names no guild or target itself.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One guild's entry in the battle list that GS2U_GuildBattleApply carries. Serialize and
	/// Deserialize handle the same seven fields in the same order, so an instance written here
	/// reads back unchanged.
	/// </summary>
	public class GuildBattleInfo : SerializeAble
	{
		//! \brief 帮会信息
		public ulong m_guildID;
		/// <summary>
		/// Starting the name strings at string.Empty means a freshly built record never hands a
		/// null name to Write_String unless a caller assigns one.
		/// </summary>
		public string m_guildName = string.Empty;

		public byte m_guildLevel;

		public uint m_fightForce;
		public string m_leaderName = string.Empty;

		public ulong m_leaderRoleID;

		/// <summary>
		/// Sent as a single byte, so the wire allows values from 0 to 255 only.
		/// </summary>
		public byte m_denoter;

		/// <summary>
		/// Order on the wire: id, name, level, fight force, leader name, leader id, then the final
		/// byte. The two strings sit between fixed-width fields, so the record's total size depends
		/// on the name lengths.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);

			MessageSerializer.Write_Byte(writer, m_guildLevel);

			MessageSerializer.Write_UInt32(writer, m_fightForce);
			MessageSerializer.Write_String(writer, m_leaderName);

			MessageSerializer.Write_UInt64(writer, m_leaderRoleID);

			MessageSerializer.Write_Byte(writer, m_denoter);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Reads back in exactly the order Serialize writes. Swapping any pair would shift every
		/// later field onto the wrong bytes.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);

			m_guildLevel = MessageSerializer.Read_Byte(reader);

			m_fightForce = MessageSerializer.Read_UInt32(reader);
			m_leaderName = MessageSerializer.Read_String(reader);

			m_leaderRoleID = MessageSerializer.Read_UInt64(reader);

			m_denoter = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 广播公会对决
	public class GS2U_GuildBattleApply : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildBattleApply;

		/// <summary>
		/// Stays null until Deserialize assigns the list that ReadList_GuildBattleInfo returns.
		/// </summary>
		public List<GuildBattleInfo> m_list;

		public ulong m_selfGuildID;

		public ulong m_targetGuildID;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBattleApply msg = new GS2U_GuildBattleApply();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildBattleApply;
		}

		/// <summary>
		/// The list comes first and is variable length, so the two guild ids are found only after
		/// every list entry has been read.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_list = MessageSerializer.ReadList_GuildBattleInfo(reader);

			m_selfGuildID = MessageSerializer.Read_UInt64(reader);

			m_targetGuildID = MessageSerializer.Read_UInt64(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求进入公会对决
	public class U2GS_EnterGuildBattle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EnterGuildBattle;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EnterGuildBattle;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// A guild's occupation record: id, name, a list of occupied point ids, points and a one-byte
	/// count. Unlike the string fields, m_occupyIDs has no initializer and is null on a new
	/// instance.
	/// </summary>
	public class OccupyGuildInfo : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;
		public string m_guildName = string.Empty;
		//! \brief 本帮会占领的据点id(enum:GuildBattle_Occupy)
		public List<uint> m_occupyIDs;
		//! \brief 积分
		public uint m_allPoint;
		//! \brief 胜利场次(战胜)
		public byte m_denoter;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);
			// Serialize passes the list to WriteList_UInt32 exactly as it is, so what an
			// unassigned list produces depends on that helper.
			MessageSerializer.WriteList_UInt32(writer, m_occupyIDs);

			MessageSerializer.Write_UInt32(writer, m_allPoint);

			MessageSerializer.Write_Byte(writer, m_denoter);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);
			// Replaces m_occupyIDs with whatever list ReadList_UInt32 returns; it does not add to
			// an earlier list.
			m_occupyIDs = MessageSerializer.ReadList_UInt32(reader);

			m_allPoint = MessageSerializer.Read_UInt32(reader);

			m_denoter = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One player's line in a battle report. m_rank is a byte here, so ranks above 255 cannot be
	/// sent, unlike GuildWarRank, which uses a ushort.
	/// </summary>
	public class GuildBattlePlayerInfo : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;

		//! \brief 位次
		public byte m_rank;

		//! \brief 角色ID
		public ulong m_roleID;
		//! \brief 角色名
		public string m_roleName = string.Empty;

		//! \brief 积分
		public uint m_point;

		/// <summary>
		/// Sent as id, rank, role id, role name, points. Only the role name has a variable length.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);

			MessageSerializer.Write_Byte(writer, m_rank);

			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);

			MessageSerializer.Write_UInt32(writer, m_point);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Mirrors Serialize field for field. Note that the guild id is carried on every player
		/// entry as well as on the enclosing GuildBattleResultInfo.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);

			m_rank = MessageSerializer.Read_Byte(reader);

			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);

			m_point = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// A guild's side of a battle report: identity and total points, followed by the per-player
	/// entries, each of which is a GuildBattlePlayerInfo.
	/// </summary>
	public class GuildBattleResultInfo : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;
		//! \brief 帮会名
		public string m_guildName = string.Empty;

		//! \brief 帮会总积分
		public uint m_point;
		//! \brief 个人积分列表
		public List<GuildBattlePlayerInfo> m_playerInfos;

		/// <summary>
		/// The nested player list is written last, so everything fixed about the guild comes before
		/// the list's variable-length data.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);

			MessageSerializer.Write_UInt32(writer, m_point);
			MessageSerializer.WriteList_GuildBattlePlayerInfo(writer, m_playerInfos);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Reads the guild header first, then hands the reader to ReadList_GuildBattlePlayerInfo,
		/// which consumes the whole nested list. The returned count includes those nested bytes.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);

			m_point = MessageSerializer.Read_UInt32(reader);
			m_playerInfos = MessageSerializer.ReadList_GuildBattlePlayerInfo(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 战场请求战报
	public class U2GS_RequestGuildBattleResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildBattleResult;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildBattleResult;
		}

		/// <summary>
		/// Writes no body and returns 0; the request carries no parameters.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 广播战况
	public class GS2U_GuildBattleResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildBattleResult;

		//! \brief 是否战斗结束
		public byte m_isEnd;
		//! \brief 胜方战报信息
		public GuildBattleResultInfo m_win;
		//! \brief 败方战报信息
		public GuildBattleResultInfo m_lose;

		/// <summary>
		/// Returns a report whose two sides are whole GuildBattleResultInfo records, each built by
		/// MessageSerializer.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBattleResult msg = new GS2U_GuildBattleResult();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildBattleResult;
		}

		/// <summary>
		/// Layout: one flag byte, then the winning side's full record, then the losing side's.
		/// Because each record ends with a variable-length list, the loser's record starts only
		/// after the winner's list has been read completely.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			// Kept as the raw byte as read; this method does no conversion to bool.
			m_isEnd = MessageSerializer.Read_Byte(reader);

			m_win = MessageSerializer.Read_GuildBattleResultInfo(reader);

			m_lose = MessageSerializer.Read_GuildBattleResultInfo(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求宣战，报名
	public class U2GS_RequestGuildWar : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildWar;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildWar;
		}

		/// <summary>
		/// Empty body, returns 0, like the other parameterless requests in this file.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 广播竞标帮会
	public class BiddingGuild : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;
		//! \brief 帮会名
		public string m_guildName = string.Empty;

		//! \brief 帮会竞标总资源
		public uint m_biddingMoney;

		/// <summary>
		/// Three fields per bidder: id, name, bid total. Only the name varies in size.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);

			MessageSerializer.Write_UInt32(writer, m_biddingMoney);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Reads back in Serialize's order.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);

			m_biddingMoney = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 广播参与公会战的消息
	public class GS2U_BiddingGuildMsg : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BiddingGuildMsg;

		//! \brief 竞标列表
		public List<BiddingGuild> m_list;
		//! \brief 玩家身上资源
		public uint m_resorce;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BiddingGuildMsg msg = new GS2U_BiddingGuildMsg();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BiddingGuildMsg;
		}

		/// <summary>
		/// Reads the bidder list first, then the single m_resorce value that follows it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_list = MessageSerializer.ReadList_BiddingGuild(reader);

			m_resorce = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 下注竞标
	public class U2GS_Bidding : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_Bidding;

		//! \brief 帮会ID
		public ulong m_guildID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_Bidding;
		}

		/// <summary>
		/// The only payload is the guild id the bid is placed on. If Write_UInt64 writes 8 bytes,
		/// this returns 8.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// A bracket entry with exactly three id-and-name slots plus a winner slot, not a list, so a
	/// message always carries all four pairs. Any slot a sender leaves unset goes out as 0 and an
	/// empty name.
	/// </summary>
	public class GuildWar : SerializeAble
	{
		//! \brief 阶级(1-忠义堂--2-聚义堂--3-替天行道)
		public byte m_stage;
		//! \brief 组名(1-天罡组--2-地煞组)
		public byte m_group;
		//! \brief 帮会ID
		public ulong m_guildID1;
		//! \brief 帮会名
		public string m_guildName1 = string.Empty;
		//! \brief 帮会ID
		public ulong m_guildID2;
		//! \brief 帮会名
		public string m_guildName2 = string.Empty;
		//! \brief 帮会ID
		public ulong m_guildID3;
		//! \brief 帮会名
		public string m_guildName3 = string.Empty;
		//! \brief 胜者帮会ID
		public ulong m_winguildID;
		//! \brief 胜者帮会名
		public string m_winguildName = string.Empty;
		/// <summary>
		/// Layout: stage byte, group byte, then four (ulong id, string name) pairs in slot order 1,
		/// 2, 3, winner. If strings were empty and fixed widths held, 1 + 1 + 4 × 8 bytes plus four
		/// string encodings would be written.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_stage);

			MessageSerializer.Write_Byte(writer, m_group);

			MessageSerializer.Write_UInt64(writer, m_guildID1);
			MessageSerializer.Write_String(writer, m_guildName1);

			MessageSerializer.Write_UInt64(writer, m_guildID2);
			MessageSerializer.Write_String(writer, m_guildName2);

			MessageSerializer.Write_UInt64(writer, m_guildID3);
			MessageSerializer.Write_String(writer, m_guildName3);

			MessageSerializer.Write_UInt64(writer, m_winguildID);
			MessageSerializer.Write_String(writer, m_winguildName);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Reads the pairs back in the same slot order. Getting the order wrong would silently swap
		/// guild slots rather than fail.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_stage = MessageSerializer.Read_Byte(reader);

			m_group = MessageSerializer.Read_Byte(reader);

			m_guildID1 = MessageSerializer.Read_UInt64(reader);
			m_guildName1 = MessageSerializer.Read_String(reader);

			m_guildID2 = MessageSerializer.Read_UInt64(reader);
			m_guildName2 = MessageSerializer.Read_String(reader);

			m_guildID3 = MessageSerializer.Read_UInt64(reader);
			m_guildName3 = MessageSerializer.Read_String(reader);

			m_winguildID = MessageSerializer.Read_UInt64(reader);
			m_winguildName = MessageSerializer.Read_String(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 会长广播公会战信息
	public class GS2U_GuildWar : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildWar;

		/// <summary>
		/// Holds every bracket entry; null until Deserialize runs.
		/// </summary>
		public List<GuildWar> m_list;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildWar msg = new GS2U_GuildWar();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildWar;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_list = MessageSerializer.ReadList_GuildWar(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One player row of the war ranking. The rank is a ushort, so values up to 65535 fit.
	/// </summary>
	public class GuildWarRank : SerializeAble
	{
		//! \brief 排行
		public ushort m_rank;
		//! \brief 角色ID
		public ulong m_roleID;
		//! \brief 角色名
		public string m_roleName = string.Empty;

		//! \brief 击败玩家
		public uint m_killPlayer;

		//! \brief 二次攻击
		public uint m_secondAttack;

		/// <summary>
		/// Sent as rank, role id, role name, then the two uint counters.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_rank);

			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);

			MessageSerializer.Write_UInt32(writer, m_killPlayer);

			MessageSerializer.Write_UInt32(writer, m_secondAttack);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Mirrors Serialize, so the two counters come back in the same order they were written.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_rank = MessageSerializer.Read_UInt16(reader);

			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);

			m_killPlayer = MessageSerializer.Read_UInt32(reader);

			m_secondAttack = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// Four uint fields, all fixed width. With 4 bytes per uint the record is 16 bytes, so a list
	/// of n entries adds 16 × n bytes after the list's own count.
	/// </summary>
	public class PebbleState : SerializeAble
	{
		//! \brief 怪物ID
		public uint m_monsterID;
		//! \brief 当前血量
		public uint m_curHP;

		//! \brief 最大血量
		public uint m_maxHP;
		//! \brief 复活剩余时间
		public uint m_resetTime;

		/// <summary>
		/// Sent as monster id, current HP, max HP, remaining time. Nothing here checks that current
		/// HP stays at or below max HP.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_monsterID);

			MessageSerializer.Write_UInt32(writer, m_curHP);

			MessageSerializer.Write_UInt32(writer, m_maxHP);

			MessageSerializer.Write_UInt32(writer, m_resetTime);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_monsterID = MessageSerializer.Read_UInt32(reader);

			m_curHP = MessageSerializer.Read_UInt32(reader);

			m_maxHP = MessageSerializer.Read_UInt32(reader);

			m_resetTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// Two uint fields; with 4 bytes each, every entry occupies 8 bytes.
	/// </summary>
	public class CannonState : SerializeAble
	{
		//! \brief 道具ID
		public uint m_collectID;
		//! \brief 复活剩余时间
		public uint m_resetTime;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_collectID);

			MessageSerializer.Write_UInt32(writer, m_resetTime);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_collectID = MessageSerializer.Read_UInt32(reader);

			m_resetTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// Despite the plural name, each instance holds one id and one name; the list itself is
	/// GS2U_GuildIDList.m_list.
	/// </summary>
	public class GuildIDList : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;
		//! \brief 帮会名
		public string m_guildName = string.Empty;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);
			return (int)(writer.BaseStream.Position - __pos);
		}

		/// <summary>
		/// Reads the id, then the name.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 帮会战广播
	public class GS2U_GuildIDList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildIDList;

		public List<GuildIDList> m_list;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildIDList msg = new GS2U_GuildIDList();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildIDList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_list = MessageSerializer.ReadList_GuildIDList(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求使用大炮
	public class U2GS_UseCannon : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_UseCannon;

		//! \brief 帮会ID
		public ulong m_targetGuildID;
		/// <summary>
		/// Sent right after the target guild id as a second 8-byte field, with no transformation
		/// applied here.
		/// </summary>
		public ulong m_selectCode;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UseCannon;
		}

		/// <summary>
		/// Writes the target id and then m_selectCode; with 8-byte ulongs the body is 16 bytes.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_targetGuildID);
			MessageSerializer.Write_UInt64(writer, m_selectCode);
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 帮会战复活时间
	public class GS2U_GuildWarData : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildWarData;

		public List<GuildWarRank> m_ranks;

		public List<PebbleState> m_pebbles;

		public List<CannonState> m_cannons;
		//! \brief 战争剩余时间
		public uint m_syTime;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildWarData msg = new GS2U_GuildWarData();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildWarData;
		}

		/// <summary>
		/// Three lists in a fixed sequence followed by one uint. Each list is consumed completely
		/// before the next begins, so a malformed rank list misplaces everything read after it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_ranks = MessageSerializer.ReadList_GuildWarRank(reader);

			m_pebbles = MessageSerializer.ReadList_PebbleState(reader);

			m_cannons = MessageSerializer.ReadList_CannonState(reader);

			m_syTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One scoring line: a one-byte type, a two-byte number and a four-byte score, which with
	/// native widths comes to 7 bytes per entry.
	/// </summary>
	public class GuildWarInfoIntegral : SerializeAble
	{
		//! \brief 类型
		public byte m_type;
		/// <summary>
		/// A ushort, so the count carried on the wire is limited to 0..65535.
		/// </summary>
		public ushort m_number;

		//! \brief 积分
		public uint m_integral;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);

			MessageSerializer.Write_UInt16(writer, m_number);

			MessageSerializer.Write_UInt32(writer, m_integral);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);

			m_number = MessageSerializer.Read_UInt16(reader);

			m_integral = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// A guild's end-of-war total followed by its per-type breakdown. Nothing here enforces that
	/// m_all_integral equals the sum of the breakdown entries.
	/// </summary>
	public class GuildWarInfo : SerializeAble
	{
		//! \brief 帮会ID
		public ulong m_guildID;
		//! \brief 帮会名
		public string m_guildName = string.Empty;

		//! \brief 所有积分
		public uint m_all_integral;
		//! \brief 积分列表
		public List<GuildWarInfoIntegral> m_integrals;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);

			MessageSerializer.Write_UInt32(writer, m_all_integral);
			// The breakdown list is written last, after the fixed header.
			MessageSerializer.WriteList_GuildWarInfoIntegral(writer, m_integrals);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;

			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_guildName = MessageSerializer.Read_String(reader);

			m_all_integral = MessageSerializer.Read_UInt32(reader);
			// Replaces m_integrals with the list read from the stream.
			m_integrals = MessageSerializer.ReadList_GuildWarInfoIntegral(reader);
			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One reward item line: a bind flag byte, then the item id and quantity as uints.
	/// </summary>
	public class GuildWarReward_item : SerializeAble
	{
		//! \brief 道具绑定类型
		public byte m_isBind;
		//! \brief 道具ID
		public uint m_itemID;
		//! \brief 道具数量
		public uint m_itemNumber;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_isBind);

			MessageSerializer.Write_UInt32(writer, m_itemID);

			MessageSerializer.Write_UInt32(writer, m_itemNumber);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_isBind = MessageSerializer.Read_Byte(reader);

			m_itemID = MessageSerializer.Read_UInt32(reader);

			m_itemNumber = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One currency reward: a type byte plus an amount, which with native widths makes 5 bytes.
	/// </summary>
	public class GuildWarReward_coin : SerializeAble
	{
		//! \brief 货币类型
		public byte m_cointype;
		//! \brief 货币数量
		public uint m_number;

		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_cointype);

			MessageSerializer.Write_UInt32(writer, m_number);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_cointype = MessageSerializer.Read_Byte(reader);

			m_number = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 战争结束广播
	public class GS2U_GuildWarEnd : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildWarEnd;

		public List<GuildWarInfo> m_infos;
		//! \brief 随机产生道具
		public List<GuildWarReward_item> m_items;
		//! \brief 随机产生的资源
		public List<GuildWarReward_coin> m_coins;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildWarEnd msg = new GS2U_GuildWarEnd();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildWarEnd;
		}

		/// <summary>
		/// Three consecutive lists: the guild results, then the item rewards, then the currency
		/// rewards. The returned count spans all three.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_infos = MessageSerializer.ReadList_GuildWarInfo(reader);

			m_items = MessageSerializer.ReadList_GuildWarReward_item(reader);

			m_coins = MessageSerializer.ReadList_GuildWarReward_coin(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求帮会技能
	public class U2GS_RequestGuildSkill : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildSkill;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildSkill;
		}

		/// <summary>
		/// No fields: writes nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// One guild skill entry. m_skillLvl is a ushort (0..65535) while the ids and the next-level id
	/// are uints.
	/// </summary>
	public class GuildSkill : SerializeAble
	{
		//! \brief 科技ID
		public uint m_confId;
		//! \brief 技能ID
		public uint m_skillID;
		//! \brief 技能等级
		public ushort m_skillLvl;

		//! \brief 下一级科技ID 研究用
		public uint m_next_confID;

		/// <summary>
		/// Sent as config id, skill id, level, then next config id. The 2-byte level sits between
		/// the 4-byte fields.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);

			MessageSerializer.Write_UInt32(writer, m_skillID);

			MessageSerializer.Write_UInt16(writer, m_skillLvl);

			MessageSerializer.Write_UInt32(writer, m_next_confID);
			return (int)(writer.BaseStream.Position - __pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_confId = MessageSerializer.Read_UInt32(reader);

			m_skillID = MessageSerializer.Read_UInt32(reader);

			m_skillLvl = MessageSerializer.Read_UInt16(reader);

			m_next_confID = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// Carries two lists of the same GuildSkill record. Only their position in the stream tells
	/// them apart.
	/// </summary>
	public class GS2U_GuildSkill : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GuildSkill;

		public List<GuildSkill> m_skill;

		public List<GuildSkill> m_selfskill;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildSkill msg = new GS2U_GuildSkill();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GuildSkill;
		}

		/// <summary>
		/// Both lists use the same reader helper, so swapping these two lines would swap m_skill
		/// and m_selfskill with no error.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long __pos = reader.BaseStream.Position;
			m_skill = MessageSerializer.ReadList_GuildSkill(reader);

			m_selfskill = MessageSerializer.ReadList_GuildSkill(reader);

			return (int)(reader.BaseStream.Position - __pos);
		}
	}

	/// <summary>
	/// Sends a single config id. Its layout is byte-for-byte the same as U2GS_StudyGuildSkill's, so
	/// only GetId distinguishes the two.
	/// </summary>
	public class U2GS_ResearchGuildSkill : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ResearchGuildSkill;

		public uint m_confId;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ResearchGuildSkill;
		}

		/// <summary>
		/// Writes the one uint; with a 4-byte uint this returns 4.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	public class U2GS_StudyGuildSkill : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_StudyGuildSkill;

		public uint m_confId;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_StudyGuildSkill;
		}

		/// <summary>
		/// Same single-field layout as the research request, and the same 4-byte body under native
		/// widths.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - __pos);
		}
	}

	//! \brief 请求帮会祝福
	public class U2GS_RequestGuildBuff : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildBuff;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildBuff;
		}

		/// <summary>
		/// Empty body: returns 0. The request carries nothing beyond its message type.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long __pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - __pos);
		}
	}
}
