/*
 * Defines the wire layouts for the ladder arena: opponent lists with the player's own battle
 * stats, the king list and worship request, battle notes, and battle countdown and result notices.
 * Client requests override only Serialize, and four of them have empty bodies that write nothing
 * and report 0 bytes. Server notices have a Create factory that builds an instance and fills it
 * through Deserialize. Compound payloads are nested SerializeAble records read through
 * MessageSerializer list or single-record helpers, so each record's layout is fixed by the order
 * of its Write_ and Read_ calls, which both peers must share.
 */
using System.IO;
using System.Collections.Generic;

//------------------------------------------------------------------------
namespace Network.Messages
{
    //-----------------------------------------------------------------
    public class LadderTargetInfo : SerializeAble
    {
        /// <summary>
        /// One opponent entry in GS2U_LadderTargetList; wire order matches declaration order.
        /// </summary>
        public ulong  m_roleID = 0;
        public string m_name = string.Empty;
        public ushort m_level = 0;
        public uint   m_career = 0;
        /// <summary>
        /// Ladder rank, sent as a uint here and in SelfBattleInfo, KingRole and
        /// U2GS_ChallengeTargetByRank alike.
        /// </summary>
        public uint   m_ranksort = 0;
        public uint   m_fightingCapacity = 0;
        /// <summary>
        /// Signed bytes with range -128 to 127, sent through the SByte helpers rather than the Byte
        /// helpers used for most small fields in these files.
        /// </summary>
        public sbyte  m_sex = 0;
        public sbyte  m_race = 0;

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            // The name is the second field and may vary in length, so the offset of m_level and of
            // every field after it depends on how the name is encoded.
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_UInt32(writer, m_ranksort);
            MessageSerializer.Write_UInt32(writer, m_fightingCapacity);
            MessageSerializer.Write_SByte(writer, m_sex);
            MessageSerializer.Write_SByte(writer, m_race);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the same eight fields in the same order as Serialize and replaces whatever the
            // instance held before.
            long startPosition = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_level =MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_ranksort = MessageSerializer.Read_UInt32(reader);
            m_fightingCapacity = MessageSerializer.Read_UInt32(reader);
            m_sex = MessageSerializer.Read_SByte(reader);
            m_race = MessageSerializer.Read_SByte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class SelfBattleInfo : SerializeAble
    {//战况消息 战斗排名 战斗力 战绩 挑战次数 挑战次数上限 购买挑战次数费用 连胜 连胜上限 胜利场次 冷却时间 	

        /// <summary>
        /// The player's own ladder state, sent once after the opponent list in
        /// GS2U_LadderTargetList. It has twelve fields, all integer types with no strings, written
        /// in declaration order, so every field sits at a fixed offset within the record.
        /// </summary>
        public uint m_ranksort = 0;
        public uint m_fightingCapacity = 0;
        public uint m_exploit = 0;
        /// <summary>
        /// Current and maximum challenge counts go out as two independent ushorts; any relation
        /// between them is left to whoever reads them.
        /// </summary>
        public ushort m_cur_ChallengeTimes = 0;
        public ushort m_max_ChallengeTimes = 0;
        public byte m_moneyType = 0;
        public uint m_money = 0;
        public ushort m_cur_win = 0;
        public ushort m_max_win = 0;
        public uint m_win_times = 0;
        public uint m_surplusSec = 0;
        /// <summary>
        /// Written last, after m_surplusSec; m_exploit near the top is a separate uint, so the two
        /// must not be confused when adding fields.
        /// </summary>
        public uint m_exploitValue = 0;//战功值
        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // This sequence is the contract: Deserialize below consumes exactly these twelve
            // values in the same order, and a new field has to be added at the same place in both.
            MessageSerializer.Write_UInt32(writer, m_ranksort);
            MessageSerializer.Write_UInt32(writer, m_fightingCapacity);
            MessageSerializer.Write_UInt32(writer, m_exploit);
            MessageSerializer.Write_UInt16(writer, m_cur_ChallengeTimes);
            MessageSerializer.Write_UInt16(writer, m_max_ChallengeTimes);
            MessageSerializer.Write_Byte(writer, m_moneyType);
            MessageSerializer.Write_UInt32(writer, m_money);
            MessageSerializer.Write_UInt16(writer, m_cur_win);
            MessageSerializer.Write_UInt16(writer, m_max_win);
            MessageSerializer.Write_UInt32(writer, m_win_times);
            MessageSerializer.Write_UInt32(writer, m_surplusSec);
            MessageSerializer.Write_UInt32(writer, m_exploitValue);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // Every field is overwritten from the stream, in the order Serialize writes them.
            m_ranksort = MessageSerializer.Read_UInt32(reader);
            m_fightingCapacity = MessageSerializer.Read_UInt32(reader);
            m_exploit = MessageSerializer.Read_UInt32(reader);
            m_cur_ChallengeTimes = MessageSerializer.Read_UInt16(reader);
            m_max_ChallengeTimes = MessageSerializer.Read_UInt16(reader);
            m_moneyType = MessageSerializer.Read_Byte(reader);
            m_money = MessageSerializer.Read_UInt32(reader);
            m_cur_win = MessageSerializer.Read_UInt16(reader);
            m_max_win = MessageSerializer.Read_UInt16(reader);
            m_win_times = MessageSerializer.Read_UInt32(reader);
            m_surplusSec = MessageSerializer.Read_UInt32(reader);
            m_exploitValue = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }	

    //-----------------------------------------------------------------
    public class GS2U_LadderTargetList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LadderTargetList;

        /// <summary>
        /// Opponent list followed by one SelfBattleInfo record, the latter read with
        /// Read_SelfBattleInfo rather than a list helper.
        /// </summary>
        public List<LadderTargetInfo> m_targets;
        public SelfBattleInfo  m_selfInfo;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_LadderTargetList t = new GS2U_LadderTargetList(); t.Deserialize(s); return t; }
        /// <summary>
        /// Create, above, builds a new instance, runs Deserialize and returns it as BaseMessage;
        /// the byte count is discarded.
        /// </summary>
        public override MessageType GetId() { return MessageType.MSG_GS2U_LadderTargetList; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // The list must be consumed first, because SelfBattleInfo begins wherever the list's
            // encoding ends.
            m_targets = MessageSerializer.ReadList_LadderTargetInfo(reader);
            m_selfInfo = MessageSerializer.Read_SelfBattleInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_FreshLadderTargetList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FreshLadderTargetList;

        public override MessageType GetId() { return MessageType.MSG_U2GS_FreshLadderTargetList; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // Body-less request: nothing is written, so the position does not move and 0 is
            // returned; the message type alone carries the request.
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_ChallengeTargetByRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChallengeTargetByRank;

        /// <summary>
        /// Names the opponent by rank and name; U2GS_ChallengeTargetByRoleID instead names one by a
        /// 64-bit role ID alone.
        /// </summary>
        public uint   m_ranksort = 0;
        public string m_name = string.Empty;

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_ChallengeTargetByRank; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_ranksort);
            // The string follows the rank, so the rank stays at the very start of the body
            // whatever the name's length.
            MessageSerializer.Write_String(writer, m_name);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_ChallengeTargetByRoleID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChallengeTargetByRoleID;

        public ulong  m_roleID = 0;

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_ChallengeTargetByRoleID; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // The whole body is this single 64-bit ID.
            MessageSerializer.Write_UInt64(writer, m_roleID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_GiveUpChallenge : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GiveUpChallenge;

        public override MessageType GetId() { return MessageType.MSG_U2GS_GiveUpChallenge; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // Empty body, as in U2GS_FreshLadderTargetList: returns 0 and writes no bytes.
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_RequestPlayerInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestPlayerInfo;

        /// <summary>
        /// Has no initializer, but as a field it still starts at 0, like the explicitly zeroed
        /// fields elsewhere.
        /// </summary>
        public ulong m_roleID;

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_RequestPlayerInfo; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
	public class U2GS_RequestKingList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestKingList;

        public override MessageType GetId() { return MessageType.MSG_U2GS_RequestKingList; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // Empty body again: the start and end positions are equal, so the result is 0.
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class KingRole : SerializeAble
    {
        /// <summary>
        /// The wire order differs from the declaration order: role ID, rank, career, name, then
        /// worship count. Serialize and Deserialize agree on it, and reordering these declarations
        /// does not change the bytes.
        /// </summary>
        public ulong  m_roleID = 0;
        public string m_roleName = string.Empty;
        public uint   m_ranksort = 0;
        public uint   m_career = 0;
        public uint   m_worshipTimes = 0; // 今日膜拜次数

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_UInt32(writer, m_ranksort);
            MessageSerializer.Write_UInt32(writer, m_career);
            // The name is fourth on the wire though declared second, so the three integers before
            // it keep fixed offsets from the record's start.
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt32(writer, m_worshipTimes);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_ranksort = MessageSerializer.Read_UInt32(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            // Read at the same point Serialize writes it, after career and before the worship
            // count.
            m_roleName = MessageSerializer.Read_String(reader);
            m_worshipTimes = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_ReturnKingList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReturnKingList;

        /// <summary>
        /// The message body is just this KingRole list.
        /// </summary>
        public List<KingRole> m_kings;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_ReturnKingList t = new GS2U_ReturnKingList(); t.Deserialize(s); return t; }
        public override MessageType GetId() { return MessageType.MSG_GS2U_ReturnKingList; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_kings = MessageSerializer.ReadList_KingRole(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_WorshipTarget : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_WorshipTarget;

        public ulong  m_roleID = 0;
        public string m_roleName = string.Empty;

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_WorshipTarget; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // ID first, then name; the receiver gets both rather than one.
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_RequestBattleNotes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestBattleNotes;

        public override MessageType GetId() { return MessageType.MSG_U2GS_RequestBattleNotes; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // Empty body: returns 0 without touching the stream.
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class LadderLS : SerializeAble
    {
        /// <summary>
        /// Two strings are interleaved with fixed-width fields, so only m_roleID has a fixed offset
        /// within the record; everything after m_roleName shifts with that name's encoded length.
        /// </summary>
        public ulong  m_roleID = 0; // 挑战者id
        public string m_roleName = string.Empty; // 挑战者名字
        public bool   m_isTerminator = false; // 连胜结束者是否是挑战者
        /// <summary>
        /// A ushort, so the count tops out at 65535.
        /// </summary>
        public ushort m_ls_times = 0; // 连胜次数
        public ulong  m_targetID = 0; // 被挑战者id
        public string m_targetName = string.Empty; // 被挑战者名字

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_Boolean(writer, m_isTerminator);
            MessageSerializer.Write_UInt16(writer, m_ls_times);
            MessageSerializer.Write_UInt64(writer, m_targetID);
            MessageSerializer.Write_String(writer, m_targetName);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_isTerminator = MessageSerializer.Read_Boolean(reader);
            m_ls_times = MessageSerializer.Read_UInt16(reader);
            m_targetID = MessageSerializer.Read_UInt64(reader);
            m_targetName = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class LadderMatchInfo : SerializeAble
    {
        /// <summary>
        /// One match in the player's own history, listed in GS2U_BattleNotes.m_selfInfo; two
        /// Boolean flags follow the first name, and the two uint ranks come last.
        /// </summary>
        public ulong  m_roleID = 0;
        public string m_roleName = string.Empty;
        public bool   m_isChallenge = false;
        public bool   m_isWin = false;
        public ulong  m_targetID = 0;
        public string m_targetName = string.Empty;
        /// <summary>
        /// This class fixes only the order of m_rank1 and m_rank2: written after the target name,
        /// rank1 before rank2.
        /// </summary>
        public uint   m_rank1 = 0;
        public uint   m_rank2 = 0;

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // Same leading pattern as LadderLS (ID then name), but the fields after the name
            // differ, so each type needs its own reader.
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_Boolean(writer, m_isChallenge);
            MessageSerializer.Write_Boolean(writer, m_isWin);
            MessageSerializer.Write_UInt64(writer, m_targetID);
            MessageSerializer.Write_String(writer, m_targetName);
            MessageSerializer.Write_UInt32(writer, m_rank1);
            MessageSerializer.Write_UInt32(writer, m_rank2);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_isChallenge = MessageSerializer.Read_Boolean(reader);
            m_isWin = MessageSerializer.Read_Boolean(reader);
            m_targetID = MessageSerializer.Read_UInt64(reader);
            m_targetName = MessageSerializer.Read_String(reader);
            m_rank1 = MessageSerializer.Read_UInt32(reader);
            m_rank2 = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_BattleNotes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BattleNotes;

        /// <summary>
        /// Two lists back to back: LadderLS entries first, then LadderMatchInfo entries, the second
        /// starting where the first list's encoding ends.
        /// </summary>
        public List<LadderLS> m_lsInfo;
        /// <summary>
        /// Despite the name, a list of LadderMatchInfo records, not a SelfBattleInfo.
        /// </summary>
        public List<LadderMatchInfo> m_selfInfo;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_BattleNotes t = new GS2U_BattleNotes(); t.Deserialize(s); return t; }
        public override MessageType GetId() { return MessageType.MSG_GS2U_BattleNotes; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_lsInfo = MessageSerializer.ReadList_LadderLS(reader);
            m_selfInfo = MessageSerializer.ReadList_LadderMatchInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_PrepareSec : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PrepareSec;

        /// <summary>
        /// A single byte, so the countdown can range only from 0 to 255; GS2U_BattleStartSec uses a
        /// uint for its seconds instead.
        /// </summary>
        public byte m_second = 0; // 游戏即将开始倒计时

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_PrepareSec t = new GS2U_PrepareSec(); t.Deserialize(s); return t; }
        public override MessageType GetId() { return MessageType.MSG_GS2U_PrepareSec; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_second = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_BattleStartSec : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BattleStartSec;

        /// <summary>
        /// A uint, unlike the byte in GS2U_PrepareSec, so the two second counts are read with
        /// different helpers.
        /// </summary>
        public uint m_second = 0;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_BattleStartSec t = new GS2U_BattleStartSec(); t.Deserialize(s); return t; }
        public override MessageType GetId() { return MessageType.MSG_GS2U_BattleStartSec; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_second = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_Ladder1v1BattleEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Ladder1v1BattleEnd;

        /// <summary>
        /// A one-byte result code; this class fixes only its width and position, not what its
        /// values mean.
        /// </summary>
        public byte m_result = 0;
        public uint m_exploit = 0;
        public uint m_rank = 0; // 本次竞技场排名

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_Ladder1v1BattleEnd t = new GS2U_Ladder1v1BattleEnd(); t.Deserialize(s); return t; }
        public override MessageType GetId() { return MessageType.MSG_GS2U_Ladder1v1BattleEnd; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // Result first, then exploit, then rank: one byte followed by two uints, all read in
            // this order.
            m_result = MessageSerializer.Read_Byte(reader);
            m_exploit = MessageSerializer.Read_UInt32(reader);
            m_rank = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
