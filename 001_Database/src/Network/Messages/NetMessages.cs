/*
 * Defines the message bodies exchanged over the network, plus small record types nested inside
 * some of them. Each body writes or reads its fields in a fixed order through MessageSerializer.
 * Each Serialize or Deserialize returns how far the stream position moved, so the caller learns
 * the byte length it produced or consumed. Classes deriving from BaseMessage pair a MessageType
 * constant ID with a GetId override returning the same value. Classes whose names start with U2GS
 * override only Serialize, and those starting with GS2U override only Deserialize and add a static
 * Create that builds an instance from a BinaryReader. The SerializeAble records implement both
 * directions and travel inside the list and single-value readers named after them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// Record carried in GS2U_AchieveScheduleList. Serialize and Deserialize visit the same four
    /// fields in the same order, so bytes written by one are read back correctly by the other only
    /// while both sequences stay identical.
    /// </summary>
    public class AchieveSchedule : SerializeAble
    {
        public ushort m_achieveID;

        public byte m_scheduleRewardID;

        public uint m_scheduleCompleteNum;

        public byte m_scheduleCompleteID;

        /// <summary>
        /// Computes the returned length from BaseStream.Position before and after the writes, not
        /// from field sizes. For example, a stream at 40 that ends at 48 yields 8. The underlying
        /// stream must support Position, which non-seekable .NET streams do not.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_achieveID);
            MessageSerializer.Write_Byte(writer, this.m_scheduleRewardID);
            MessageSerializer.Write_UInt32(writer, this.m_scheduleCompleteNum);
            MessageSerializer.Write_Byte(writer, this.m_scheduleCompleteID);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        /// <summary>
        /// Reads the four fields in exactly the order Serialize writes them and returns the bytes
        /// consumed. Reordering a line here without the matching change in Serialize shifts every
        /// later field onto the wrong bytes.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_achieveID = MessageSerializer.Read_UInt16(reader);
            this.m_scheduleRewardID = MessageSerializer.Read_Byte(reader);
            this.m_scheduleCompleteNum = MessageSerializer.Read_UInt32(reader);
            this.m_scheduleCompleteID = MessageSerializer.Read_Byte(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message whose whole body is one list of AchieveSchedule records. It overrides only
    /// the read side.
    /// </summary>
    public class GS2U_AchieveScheduleList : BaseMessage
    {
        /// <summary>
        /// Holds the same value GetId returns, but a constant can be used without an instance. The
        /// two must be changed together or lookups by type and by instance will disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_AchieveScheduleList;

        public List<AchieveSchedule> m_scheduleList;

        /// <summary>
        /// Factory that expects the reader to sit at the first byte of the body. It discards the
        /// length Deserialize returns, so a caller cannot learn from this method how many bytes
        /// were read.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AchieveScheduleList netMsg = new GS2U_AchieveScheduleList();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AchieveScheduleList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // How the list is framed on the wire, including what an empty list looks like, is
            // decided entirely by ReadList_AchieveSchedule.
            this.m_scheduleList = MessageSerializer.ReadList_AchieveSchedule(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Outgoing request carrying a single achieve id. Only Serialize is overridden, so the body is
    /// exactly that one value.
    /// </summary>
    public class U2GS_ReceiveAchieveValue : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReceiveAchieveValue;

        public ushort m_achieveID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReceiveAchieveValue;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_achieveID);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Record of a map id followed by a variable-length list of uint item ids, so its size depends
    /// on how many items m_itemList holds.
    /// </summary>
    public class BadgeInfo : SerializeAble
    {
        public ushort m_mapID;

        /// <summary>
        /// Not initialised here, so it stays null until Deserialize assigns it or a caller sets it
        /// before Serialize passes it to WriteList_UInt32.
        /// </summary>
        public List<uint> m_itemList;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_mapID);
            // Written after m_mapID, and Deserialize reads it in that same position. The list's
            // own framing comes from WriteList_UInt32 and must match ReadList_UInt32.
            MessageSerializer.WriteList_UInt32(writer, this.m_itemList);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_mapID = MessageSerializer.Read_UInt16(reader);
            this.m_itemList = MessageSerializer.ReadList_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming list of BadgeInfo records, each of which carries its own nested item list. A single
    /// malformed element therefore misaligns every element after it.
    /// </summary>
    public class GS2U_BadgeInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BadgeInfoList;

        public List<BadgeInfo> m_badgeInfoList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BadgeInfoList netMsg = new GS2U_BadgeInfoList();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BadgeInfoList;
        }

        /// <summary>
        /// The body is the list alone. The returned length covers every nested BadgeInfo and item
        /// list read by ReadList_BadgeInfo.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_badgeInfoList = MessageSerializer.ReadList_BadgeInfo(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        } 
    }

    /// <summary>
    /// Single-badge incoming message. Its body starts with a map id like BadgeInfo but then holds
    /// one uint item id instead of a list, so it cannot be read with BadgeInfo.Deserialize.
    /// </summary>
    public class GS2U_BadgeInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BadgeInfo;

        public ushort m_mapID;

        public uint m_itemID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BadgeInfo netMsg = new GS2U_BadgeInfo();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BadgeInfo;
        }

        /// <summary>
        /// Reads the ushort map id first and the uint item id second. Swapping them would
        /// reinterpret the bytes, because the two fields differ in type.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_mapID = MessageSerializer.Read_UInt16(reader);
            this.m_itemID = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        } 
    }

    /// <summary>
    /// Record pairing a title id with m_endTime. GS2U_AddTitle reads the same two types in the same
    /// order as a standalone message.
    /// </summary>
    public class TitleInfo : SerializeAble
    {
        public ushort m_titleID;
        public uint m_endTime;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_titleID);
            MessageSerializer.Write_UInt32(writer, this.m_endTime);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_titleID = MessageSerializer.Read_UInt16(reader);
            this.m_endTime = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming list of TitleInfo records, held in m_titleInfoList.
    /// </summary>
    public class GS2U_OwnTitleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OwnTitleList;

        public List<TitleInfo> m_titleInfoList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OwnTitleList netMsg = new GS2U_OwnTitleList();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OwnTitleList;
        }

        /// <summary>
        /// The list is the only field, so the returned length equals whatever ReadList_TitleInfo
        /// consumed.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_titleInfoList = MessageSerializer.ReadList_TitleInfo(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        } 
    }

    /// <summary>
    /// Standalone counterpart of one TitleInfo: the same ushort id then uint m_endTime, read
    /// directly rather than as a list element.
    /// </summary>
    public class GS2U_AddTitle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddTitle;

        public ushort m_titleID;

        public uint m_endTime;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddTitle netMsg = new GS2U_AddTitle();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddTitle;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_titleID = MessageSerializer.Read_UInt16(reader);
            this.m_endTime = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        } 
    }

    /// <summary>
    /// Incoming message carrying only the title id to remove, read as a single ushort.
    /// </summary>
    public class GS2U_DelTitle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DelTitle;

        public ushort m_titleID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DelTitle netMsg = new GS2U_DelTitle();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DelTitle;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_titleID = MessageSerializer.Read_UInt16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        } 
    }

    /// <summary>
    /// Outgoing message of five ushort values written back to back with no count or tags, so the
    /// receiver can tell them apart only by their position.
    /// </summary>
    public class U2GS_ChangeTitleState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeTitleState;

        public ushort m_titleSlot1;
        public ushort m_titleSlot2;
        public ushort m_titleSlot3;
        public ushort m_colorSlot;
        public ushort m_floorSlot;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeTitleState;
        }

        /// <summary>
        /// The write order is slot 1, slot 2, slot 3, then m_colorSlot, then m_floorSlot. Swapping
        /// any two writes changes which slot the receiving side updates, with no error raised.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_titleSlot1);
            MessageSerializer.Write_UInt16(writer, this.m_titleSlot2);
            MessageSerializer.Write_UInt16(writer, this.m_titleSlot3);
            MessageSerializer.Write_UInt16(writer, this.m_colorSlot);
            MessageSerializer.Write_UInt16(writer, this.m_floorSlot);

            int packageLen = (int)(writer.BaseStream.Position - startPosition);

            return packageLen;
        }
    }

    /// <summary>
    /// Outgoing message with one ushort title id and no other payload.
    /// </summary>
    public class U2GS_ChangeLimiteTitleState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeLimiteTitleState;

        public ushort m_titleID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeLimiteTitleState;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_titleID);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Record of two byte fields. Both m_dailyID and m_curTimes therefore range from 0 to 255, and
    /// any larger count cannot be carried in this layout.
    /// </summary>
    public class DailyActiveInfo : SerializeAble
    {
        public byte m_dailyID;

        public byte m_curTimes;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_dailyID);
            MessageSerializer.Write_Byte(writer, this.m_curTimes);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_dailyID = MessageSerializer.Read_Byte(reader);
            this.m_curTimes = MessageSerializer.Read_Byte(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message with two lists read back to back: the per-activity records first, then the
    /// ushort list m_receivedAwardList.
    /// </summary>
    public class GS2U_InitDailyActiveInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitDailyActiveInfo;

        public List<DailyActiveInfo> m_dailyActiveInfoList;

        public List<ushort> m_receivedAwardList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InitDailyActiveInfo netMsg = new GS2U_InitDailyActiveInfo();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitDailyActiveInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_dailyActiveInfoList = MessageSerializer.ReadList_DailyActiveInfo(reader);
            // The second list starts at whatever position the first list ended. If
            // ReadList_DailyActiveInfo consumes a wrong number of bytes, this list is read from
            // misaligned data.
            this.m_receivedAwardList = MessageSerializer.ReadList_UInt16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming update carrying one DailyActiveInfo, read through Read_DailyActiveInfo instead of a
    /// list helper.
    /// </summary>
    public class GS2U_UpdateDailyActiveInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateDailyActiveInfo;

        public DailyActiveInfo m_dailyActiveInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateDailyActiveInfo netMsg = new GS2U_UpdateDailyActiveInfo();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateDailyActiveInfo;
        }

        /// <summary>
        /// The returned length is just the bytes of the single nested record.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_dailyActiveInfo = MessageSerializer.Read_DailyActiveInfo(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }  
    }

    /// <summary>
    /// Outgoing request whose only payload is the ushort m_dailyActivityValue.
    /// </summary>
    public class U2GS_ReceiveDailyActiveAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReceiveDailyActiveAward;

        public ushort m_dailyActivityValue;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReceiveDailyActiveAward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_dailyActivityValue);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming reply whose body has the same single ushort as U2GS_ReceiveDailyActiveAward, so a
    /// handler can compare the two values directly.
    /// </summary>
    public class GS2U_ReceiveDailyActiveAwardResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReceiveDailyActiveAwardResult;

        public ushort m_dailyActivityValue;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReceiveDailyActiveAwardResult netMsg = new GS2U_ReceiveDailyActiveAwardResult();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReceiveDailyActiveAwardResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_dailyActivityValue = MessageSerializer.Read_UInt16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }  
    }

    /// <summary>
    /// Request with no payload fields. Serialize samples Position twice without writing anything in
    /// between, so it always returns 0.
    /// </summary>
    public class U2GS_RequestJoinHDBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestJoinHDBattle;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestJoinHDBattle;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Field-less request. Like U2GS_RequestJoinHDBattle, its Serialize writes nothing and returns
    /// 0.
    /// </summary>
    public class U2GS_RequestQueueNumber : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestQueueNumber;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestQueueNumber;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming queue status: a uint followed by two Boolean flags.
    /// </summary>
    public class GS2U_QueueNumber : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueueNumber;

        public uint m_queueNumber;

        public bool m_isStart;

        public bool m_isIMApply;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_QueueNumber netMsg = new GS2U_QueueNumber();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_QueueNumber;
        }

        /// <summary>
        /// The read order is m_queueNumber, m_isStart, then m_isIMApply. Because both flags are the
        /// same type, swapping them would not fail, only set the wrong flag.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_queueNumber = MessageSerializer.Read_UInt32(reader);
            this.m_isStart = MessageSerializer.Read_Boolean(reader);
            this.m_isIMApply = MessageSerializer.Read_Boolean(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Field-less request. Its Serialize writes nothing and returns 0.
    /// </summary>
    public class U2GS_CancelApply : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CancelApply;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CancelApply;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message with no fields. Its arrival is the whole signal.
    /// </summary>
    public class GS2U_JoinHDBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_JoinHDBattle;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_JoinHDBattle netMsg = new GS2U_JoinHDBattle();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_JoinHDBattle;
        }

        /// <summary>
        /// Consumes no bytes and returns 0, leaving the reader exactly where it was.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }  
    }

    public class GS2U_HDBattleOpenSurplusTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HDBattleOpenSurplusTime;

        /// <summary>
        /// Signed 16-bit, so it holds -32768 to 32767. GS2U_ACCityMonsterSurplusTime stores a
        /// similarly named field as a 32-bit int, so the two bodies are not interchangeable.
        /// </summary>
        public short m_surplusTime;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HDBattleOpenSurplusTime netMsg = new GS2U_HDBattleOpenSurplusTime();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HDBattleOpenSurplusTime;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_surplusTime = MessageSerializer.Read_Int16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming status of seven uint counters read in a fixed sequence. Since every field has the
    /// same type, a misordered read produces wrong numbers rather than an error.
    /// </summary>
    public class GS2U_KillPlayerNumber : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_KillPlayerNumber;

        public uint m_sortNumber;

        public uint m_killNumber;

        public uint m_lxKillNumber;

        public uint m_needKill;

        public uint m_remainSecond;

        public uint m_gatherNumber;

        public uint m_needGatherNumber;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_KillPlayerNumber netMsg = new GS2U_KillPlayerNumber();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_KillPlayerNumber;
        }

        /// <summary>
        /// The order is sort, kill, m_lxKillNumber, needed kills, remaining seconds, gather count,
        /// needed gather count. The sender must emit exactly this sequence.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_sortNumber = MessageSerializer.Read_UInt32(reader);
            this.m_killNumber = MessageSerializer.Read_UInt32(reader);
            this.m_lxKillNumber = MessageSerializer.Read_UInt32(reader);
            this.m_needKill = MessageSerializer.Read_UInt32(reader);
            this.m_remainSecond = MessageSerializer.Read_UInt32(reader);
            this.m_gatherNumber = MessageSerializer.Read_UInt32(reader);
            this.m_needGatherNumber = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message with one uint m_gatherID.
    /// </summary>
    public class GS2U_HDGatherSuccess : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HDGatherSuccess;

        public uint m_gatherID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HDGatherSuccess netMsg = new GS2U_HDGatherSuccess();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HDGatherSuccess;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_gatherID = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Ranking record ending in a string, so its size varies with the name. m_playerName starts as
    /// string.Empty, so a fresh instance has a non-null name before Deserialize runs.
    /// </summary>
    public class KillRank : SerializeAble
    {
        public uint m_sortNumber;

        public uint m_killNumber;

        public string m_playerName = string.Empty;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_sortNumber);
            MessageSerializer.Write_UInt32(writer, this.m_killNumber);
            MessageSerializer.Write_String(writer, this.m_playerName);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        /// <summary>
        /// The two uints come before the string, which places the variable-length part last in each
        /// record.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_sortNumber = MessageSerializer.Read_UInt32(reader);
            this.m_killNumber = MessageSerializer.Read_UInt32(reader);
            this.m_playerName = MessageSerializer.Read_String(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Field-less request. Its Serialize writes nothing and returns 0; the answer arrives as
    /// GS2U_KillRank.
    /// </summary>
    public class U2GS_KillRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KillRank;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KillRank;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming list of KillRank records. Each record's string length affects where the next one
    /// starts.
    /// </summary>
    public class GS2U_KillRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_KillRank;

        public List<KillRank> m_rank;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_KillRank netMsg = new GS2U_KillRank();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_KillRank;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_rank = MessageSerializer.ReadList_KillRank(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    public class GS2U_ACCityMonsterSurplusTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ACCityMonsterSurplusTime;

        /// <summary>
        /// Signed 32-bit, unlike GS2U_HDBattleOpenSurplusTime, which reads a 16-bit short for its
        /// field of the same name.
        /// </summary>
        public int m_surplusTime;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ACCityMonsterSurplusTime netMsg = new GS2U_ACCityMonsterSurplusTime();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ACCityMonsterSurplusTime;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_surplusTime = MessageSerializer.Read_Int32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message of a Boolean m_isOpen followed by a uint m_mapID, read in that order.
    /// </summary>
    public class GS2U_Goblin_Open_State : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Goblin_Open_State;

        public bool m_isOpen;
        public uint m_mapID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Goblin_Open_State netMsg = new GS2U_Goblin_Open_State();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Goblin_Open_State;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_isOpen = MessageSerializer.Read_Boolean(reader);
            this.m_mapID = MessageSerializer.Read_UInt32(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming activity update of a ushort id, a uint map id and a signed short m_phase, so a
    /// phase may be negative.
    /// </summary>
    public class GS2U_ActivityState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ActivityState;

        public ushort m_activityID;

        public uint m_mapID;

        public short m_phase;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ActivityState netMsg = new GS2U_ActivityState();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ActivityState;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_activityID = MessageSerializer.Read_UInt16(reader);
            this.m_mapID = MessageSerializer.Read_UInt32(reader);
            this.m_phase = MessageSerializer.Read_Int16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Outgoing request of a ushort activity id then a uint map id.
    /// GS2U_AttackerDefenderQuotaNumberAck begins with the same two fields in the same order.
    /// </summary>
    public class U2GS_AttackDefenderQuotaNumber : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AttackDefenderQuotaNumber;

        public ushort m_activityID;

        public uint m_mapID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AttackDefenderQuotaNumber;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_activityID);
            MessageSerializer.Write_UInt32(writer, this.m_mapID);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Reply that repeats the request's activity id and map id before adding m_acctackerQuotaNum.
    /// This lets a reply be matched to its request by those two values.
    /// </summary>
    public class GS2U_AttackerDefenderQuotaNumberAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AttackerDefenderQuotaNumberAck;

        public ushort m_activityID;

        public uint m_mapID;

        public ushort m_acctackerQuotaNum;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AttackerDefenderQuotaNumberAck netMsg = new GS2U_AttackerDefenderQuotaNumberAck();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackerDefenderQuotaNumberAck;
        }

        /// <summary>
        /// Reads the two echoed fields first, then the ushort quota, mirroring the request layout
        /// with one extra field at the end.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_activityID = MessageSerializer.Read_UInt16(reader);
            this.m_mapID = MessageSerializer.Read_UInt32(reader);
            this.m_acctackerQuotaNum = MessageSerializer.Read_UInt16(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Outgoing request with the same layout as U2GS_AttackDefenderQuotaNumber: a ushort activity
    /// id followed by a uint map id.
    /// </summary>
    public class U2GS_RequestInActivity : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestInActivity;

        public ushort m_activityID;

        public uint m_mapID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestInActivity;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_activityID);
            MessageSerializer.Write_UInt32(writer, this.m_mapID);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Incoming message with no fields. Its Deserialize consumes nothing and returns 0.
    /// </summary>
    public class GS2U_ActivityEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ActivityEnd;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ActivityEnd netMsg = new GS2U_ActivityEnd();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ActivityEnd;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Field-less request. Its Serialize writes nothing and returns 0; GS2U_MarrorInfoAck carries
    /// the fields that match it.
    /// </summary>
    public class U2GS_RequestMarrorInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestMarrorInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestMarrorInfo;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Record pairing a uint m_equipID with a byte m_quality, used in the m_equipIDList of
    /// GS2U_MarrorInfoAck.
    /// </summary>
    public class PlayerKingBattleEquip : SerializeAble
    {
        public uint m_equipID;

        public byte m_quality;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_equipID);
            MessageSerializer.Write_Byte(writer, this.m_quality);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_equipID = MessageSerializer.Read_UInt32(reader);
            this.m_quality = MessageSerializer.Read_Byte(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Record of two bytes, m_type and m_level, used in the m_equipLevelList of GS2U_MarrorInfoAck.
    /// Both range from 0 to 255.
    /// </summary>
    public class PlayerKingBattleEquipLevel : SerializeAble
    {
        public byte m_type;

        public byte m_level;

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_type);
            MessageSerializer.Write_Byte(writer, this.m_level);
            int packageLen = (int)(writer.BaseStream.Position - startPosition);
            return packageLen;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_type = MessageSerializer.Read_Byte(reader);
            this.m_level = MessageSerializer.Read_Byte(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }

    /// <summary>
    /// Largest body in this set: eighteen fields mixing fixed-width numbers, three strings and
    /// three lists. Only m_nickName starts at a known offset; every later field's position depends
    /// on the lengths read before it.
    /// </summary>
    public class GS2U_MarrorInfoAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MarrorInfoAck;

        /// <summary>
        /// The string fields start as string.Empty, so an instance that has not been deserialized
        /// still holds non-null text.
        /// </summary>
        public string m_nickName = string.Empty;

        public ushort m_playerLevel;

        public uint m_playerForce;

        public ulong m_roleID;

        public ulong m_playerCode;

        public uint m_career;

        /// <summary>
        /// m_race and m_sex are signed bytes, ranging from -128 to 127.
        /// </summary>
        public sbyte m_race;

        public sbyte m_sex;

        public int m_head;

        public int m_wingLevel;

        public string m_clique = string.Empty;

        public uint m_defendDays;

        /// <summary>
        /// m_mirrorMaxHp and m_mirrorLastHp are both read as ulong, one right after the other, in
        /// the max-then-last order shown below.
        /// </summary>
        public ulong m_mirrorMaxHp;

        public ulong m_mirrorLastHp;

        /// <summary>
        /// The three lists have no initialiser, so they stay null until Deserialize assigns them.
        /// </summary>
        public List<int> m_fashionIDs;

        public List<PlayerKingBattleEquip> m_equipIDList;

        public List<PlayerKingBattleEquipLevel> m_equipLevelList;

        public string m_declaration = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarrorInfoAck netMsg = new GS2U_MarrorInfoAck();
            netMsg.Deserialize(s);
            return netMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MarrorInfoAck;
        }

        /// <summary>
        /// Every read depends on the previous one consuming exactly its own bytes. A length
        /// mismatch in an early string or list shifts all later fields, including the trailing
        /// m_declaration.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            this.m_nickName = MessageSerializer.Read_String(reader);
            this.m_playerLevel = MessageSerializer.Read_UInt16(reader);
            this.m_playerForce = MessageSerializer.Read_UInt32(reader);
            this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_playerCode = MessageSerializer.Read_UInt64(reader);
            this.m_career = MessageSerializer.Read_UInt32(reader);
            // Read through Read_SByte to match the signed sbyte fields, not Read_Byte as the
            // unsigned records use.
            this.m_race = MessageSerializer.Read_SByte(reader);
            this.m_sex = MessageSerializer.Read_SByte(reader);
            this.m_head = MessageSerializer.Read_Int32(reader);
            this.m_wingLevel = MessageSerializer.Read_Int32(reader);
            this.m_clique = MessageSerializer.Read_String(reader);
            this.m_defendDays = MessageSerializer.Read_UInt32(reader);
            this.m_mirrorMaxHp = MessageSerializer.Read_UInt64(reader);
            this.m_mirrorLastHp = MessageSerializer.Read_UInt64(reader);
            // Three lists in a row: int fashion ids, then equip records, then equip level records.
            // Each helper must leave the reader at the first byte of the next list.
            this.m_fashionIDs = MessageSerializer.ReadList_Int32(reader);
            this.m_equipIDList = MessageSerializer.ReadList_PlayerKingBattleEquip(reader);
            this.m_equipLevelList = MessageSerializer.ReadList_PlayerKingBattleEquipLevel(reader);
            // Read last, after all three lists, so it is correct only if every preceding field was
            // consumed exactly.
            this.m_declaration = MessageSerializer.Read_String(reader);
            int packageLen = (int)(reader.BaseStream.Position - startPosition);
            return packageLen;
        }
    }
}
