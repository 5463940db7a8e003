/*
 * Defines binary messages and embedded records, each with its fields encoded by hand through
 * MessageSerializer helpers and tagged with a constant MessageType ID. SerializeAble records both
 * write and read themselves, and are nested inside messages through ReadList_ and Read_ helpers.
 * U2GS messages override only GetId and Serialize, so this side only builds and writes them. The
 * GS2U and Updata messages override Deserialize and add a static Create factory that builds an
 * instance and fills it from a reader; ActiveGuildCopy does both. Each Serialize/Deserialize
 * returns the bytes it used, so the statement order in each pair is the wire layout.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Record of one item entry: two single bytes followed by two 32-bit unsigned values. If the
    /// Write_ helpers emit each primitive at its natural width, that is 1 + 1 + 4 + 4 = 10 bytes
    /// per entry.
    /// </summary>
    public class DialItem : SerializeAble
    {
        public byte m_boxType;
        public byte m_index;
        public UInt32 m_itemID;
        public UInt32 m_num;

        public override Int32 Serialize(BinaryWriter writer)
        {
            // Records the starting offset so the return value counts only the bytes this record
            // adds, whatever the stream already held before the call.
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_Byte(writer, m_index);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_num);
            // Byte count is the end position minus the start position, cast to int; for example, a
            // start at offset 100 and an end at 110 returns 10.
            return (int)(writer.BaseStream.Position - intbegin);
        }

        public override Int32 Deserialize(BinaryReader reader)
        {
            // Reads fields in exactly the order Serialize writes them; swapping any two reads
            // would assign bytes to the wrong fields and shift every later one.
            Int64 intbegin = reader.BaseStream.Position;
            m_boxType = MessageSerializer.Read_Byte(reader);
            m_index = MessageSerializer.Read_Byte(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_num = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message whose whole body is one DialItem list, so nothing follows the list in the payload.
    /// </summary>
    public class GS2U_DialItemList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DialItemList;

        /// <summary>
        /// Null until Deserialize runs, because reference fields start as null; each Deserialize
        /// call replaces it with a newly read list.
        /// </summary>
        public System.Collections.Generic.List<DialItem> m_items;

        /// <summary>
        /// Builds an empty instance, fills it from the reader's current position and returns it as
        /// BaseMessage; the byte count from Deserialize is dropped, so callers see only the
        /// advanced stream position.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DialItemList ret = new GS2U_DialItemList();
            ret.Deserialize(s);
            return ret;
        }

        /// <summary>
        /// Returns the class constant so code holding only a BaseMessage can tell which concrete
        /// message it has.
        /// </summary>
        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            // Start offset for the byte count; the list helper consumes the entries plus whatever
            // length data it reads first.
            Int64 intbegin = reader.BaseStream.Position;
            m_items = MessageSerializer.ReadList_DialItem(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Record that mixes a variable-length string with fixed-width fields. Because m_des comes
    /// second, every field after it starts at an offset that depends on the string's encoded
    /// length.
    /// </summary>
    public class DialCost : SerializeAble
    {
        public UInt32 m_id;
        /// <summary>
        /// Starts as String.Empty rather than null, so Serialize has a non-null string to pass to
        /// Write_String when a caller never sets it.
        /// </summary>
        public String m_des = String.Empty;
        public byte m_boxType;
        public byte m_coinType;
        public UInt32 m_coinNum;
        public UInt16 m_times;
        public UInt16 m_addLuckValue;
        public UInt16 m_maxLuck;

        public override Int32 Serialize(BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            // The string is written between the id and the byte fields; Deserialize must read it
            // at the same point.
            MessageSerializer.Write_String(writer, m_des);
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_Byte(writer, m_coinType);
            MessageSerializer.Write_UInt32(writer, m_coinNum);
            MessageSerializer.Write_UInt16(writer, m_times);
            MessageSerializer.Write_UInt16(writer, m_addLuckValue);
            MessageSerializer.Write_UInt16(writer, m_maxLuck);
            return (int)(writer.BaseStream.Position - intbegin);
        }

        public override Int32 Deserialize(BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            // Read_String consumes however many bytes the string occupies, and that moves the
            // start of m_boxType and every field after it.
            m_des = MessageSerializer.Read_String(reader);
            m_boxType = MessageSerializer.Read_Byte(reader);
            m_coinType = MessageSerializer.Read_Byte(reader);
            m_coinNum = MessageSerializer.Read_UInt32(reader);
            m_times = MessageSerializer.Read_UInt16(reader);
            m_addLuckValue = MessageSerializer.Read_UInt16(reader);
            m_maxLuck = MessageSerializer.Read_UInt16(reader);
            // Because of the string, this count varies from record to record, unlike the
            // fixed-size records in this file.
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message whose whole body is one DialCost list; since each entry holds a string, the total
    /// size depends on every entry's text.
    /// </summary>
    public class GS2U_DialCostList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DialCostList;

        public System.Collections.Generic.List<DialCost> m_costs;

        /// <summary>
        /// Same factory pattern as the other list messages: construct, fill from the reader, return
        /// upcast, and drop the byte count.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DialCostList ret = new GS2U_DialCostList();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Only the list is read, so the list helper alone decides how many entries, and bytes, to
        /// take.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_costs = MessageSerializer.ReadList_DialCost(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Fixed-layout record: a byte, a 16-bit count and a 32-bit item id, written and read in that
    /// order.
    /// </summary>
    public class DialReward : SerializeAble
    {
        public byte m_boxType;
        public UInt16 m_needTimes;
        public UInt32 m_itemID;

        public override Int32 Serialize(BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_UInt16(writer, m_needTimes);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            return (int)(writer.BaseStream.Position - intbegin);
        }

        /// <summary>
        /// Mirror of Serialize; keeping the byte, UInt16, UInt32 order is what keeps both ends
        /// aligned.
        /// </summary>
        public override Int32 Deserialize(BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_boxType = MessageSerializer.Read_Byte(reader);
            m_needTimes = MessageSerializer.Read_UInt16(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message whose body is just one DialReward list.
    /// </summary>
    public class GS2U_DialRewardList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DialRewardList;

        public System.Collections.Generic.List<DialReward> m_rewards;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DialRewardList ret = new GS2U_DialRewardList();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Replaces m_rewards with a fresh list on every call rather than appending to it.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_rewards = MessageSerializer.ReadList_DialReward(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with no fields, so its payload is empty.
    /// </summary>
    public class U2GS_RequestSelfDialInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestSelfDialInfo;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            // Nothing is written between these two reads of the position, so this always returns
            // 0.
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Record with a UInt16 list embedded between fixed fields, so its size depends on the list
    /// length.
    /// </summary>
    public class SelfDialInfo : SerializeAble
    {
        public byte m_boxType;
        public UInt16 m_haveTimes;
        /// <summary>
        /// Not initialized by this class; Serialize passes whatever reference it holds to
        /// WriteList_UInt16, and Deserialize replaces it with the list it reads.
        /// </summary>
        public System.Collections.Generic.List<UInt16> m_getTimes;
        public UInt16 m_haveLuck;

        public override Int32 Serialize(BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_UInt16(writer, m_haveTimes);
            // The list is written between m_haveTimes and m_haveLuck, so m_haveLuck's offset
            // depends on how many bytes the list takes.
            MessageSerializer.WriteList_UInt16(writer, m_getTimes);
            MessageSerializer.Write_UInt16(writer, m_haveLuck);
            return (int)(writer.BaseStream.Position - intbegin);
        }

        public override Int32 Deserialize(BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_boxType = MessageSerializer.Read_Byte(reader);
            m_haveTimes = MessageSerializer.Read_UInt16(reader);
            // Must come after m_haveTimes and before m_haveLuck, matching Serialize, or the
            // trailing UInt16 would be read from inside the list data.
            m_getTimes = MessageSerializer.ReadList_UInt16(reader);
            m_haveLuck = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message whose whole body is a list of SelfDialInfo records, each of which carries its own
    /// nested UInt16 list.
    /// </summary>
    public class GS2U_SelfDialInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SelfDialInfo;

        public System.Collections.Generic.List<SelfDialInfo> m_infos;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SelfDialInfo ret = new GS2U_SelfDialInfo();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// The nested lists inside each record are consumed by the list helper, so on return the
        /// reader sits just past the last record.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_infos = MessageSerializer.ReadList_SelfDialInfo(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a byte followed by a 32-bit id; that order is the payload layout.
    /// </summary>
    public class U2GS_RequestJqueryrotate : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestJqueryrotate;

        public byte m_boxType;
        public UInt32 m_id;

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Writes m_boxType first and then m_id, giving a fixed five-byte body at natural widths.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_UInt32(writer, m_id);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a byte followed by a 16-bit count.
    /// </summary>
    public class U2GS_RequestGetBox : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestGetBox;

        public byte m_boxType;
        public UInt16 m_getTimes;

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Writes m_boxType and then m_getTimes; note that the count here is a single UInt16, while
        /// SelfDialInfo keeps a list of them.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_boxType);
            MessageSerializer.Write_UInt16(writer, m_getTimes);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message combining a leading byte, one whole SelfDialInfo record and a DialItem list, read in
    /// that order.
    /// </summary>
    public class GS2U_JqueryrotateResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_JqueryrotateResult;

        public byte m_type;
        public SelfDialInfo m_info;
        public System.Collections.Generic.List<DialItem> m_results;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_JqueryrotateResult ret = new GS2U_JqueryrotateResult();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Three reads in sequence, each starting where the previous one stopped; the middle
        /// record's size varies with its inner list.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // Read_SelfDialInfo consumes a complete record, including its inner UInt16 list,
            // before the DialItem list starts.
            m_info = MessageSerializer.Read_SelfDialInfo(reader);
            m_results = MessageSerializer.ReadList_DialItem(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_CreateCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CreateCompanion;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Another message with no fields and an empty payload.
    /// </summary>
    public class U2GS_RequestCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestCompanion;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Large record of one member's fields. The name string comes second, so every later field's
    /// offset depends on its length.
    /// </summary>
    public class CompanionMember : SerializeAble
    {
        public UInt64 m_roleid;
        /// <summary>
        /// Starts as String.Empty so Write_String gets a non-null value when the name is never set.
        /// </summary>
        public String m_name = String.Empty;
        public UInt16 m_lvl;
        public byte m_relation;
        public UInt32 m_cur_lively;
        public UInt32 m_max_lively;
        public UInt32 m_all_lively;
        public UInt64 m_offlinetime;
        /// <summary>
        /// Encoded with Write_Boolean and decoded with Read_Boolean, so both ends use the helpers'
        /// boolean format.
        /// </summary>
        public bool m_onlineTimeEnough;
        public byte m_styleID;
        /// <summary>
        /// Stored as a 16-bit value here, while the location messages below carry a map id as
        /// UInt32; widths differ per message and cannot be swapped.
        /// </summary>
        public UInt16 m_mapID;
        public UInt32 m_career;
        public byte m_race;
        public byte m_sex;
        public UInt32 m_head;

        /// <summary>
        /// Writes fifteen fields in declaration order; any new field has to be added at the same
        /// position in both Serialize and Deserialize.
        /// </summary>
        public override Int32 Serialize(BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleid);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_lvl);
            MessageSerializer.Write_Byte(writer, m_relation);
            MessageSerializer.Write_UInt32(writer, m_cur_lively);
            MessageSerializer.Write_UInt32(writer, m_max_lively);
            MessageSerializer.Write_UInt32(writer, m_all_lively);
            MessageSerializer.Write_UInt64(writer, m_offlinetime);
            MessageSerializer.Write_Boolean(writer, m_onlineTimeEnough);
            MessageSerializer.Write_Byte(writer, m_styleID);
            MessageSerializer.Write_UInt16(writer, m_mapID);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_UInt32(writer, m_head);
            return (int)(writer.BaseStream.Position - intbegin);
        }

        /// <summary>
        /// Reads the fifteen fields back in the same order and widths Serialize uses; a mismatch in
        /// one width misaligns every field after it.
        /// </summary>
        public override Int32 Deserialize(BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_roleid = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_lvl = MessageSerializer.Read_UInt16(reader);
            m_relation = MessageSerializer.Read_Byte(reader);
            m_cur_lively = MessageSerializer.Read_UInt32(reader);
            m_max_lively = MessageSerializer.Read_UInt32(reader);
            m_all_lively = MessageSerializer.Read_UInt32(reader);
            m_offlinetime = MessageSerializer.Read_UInt64(reader);
            m_onlineTimeEnough = MessageSerializer.Read_Boolean(reader);
            m_styleID = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with a member list followed by two UInt16 values, so the list must be fully consumed
    /// before the counts can be read.
    /// </summary>
    public class GS2U_RequestCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestCompanion;

        public System.Collections.Generic.List<CompanionMember> m_members;
        public UInt16 m_max_member;
        public UInt16 m_profileLevel;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestCompanion ret = new GS2U_RequestCompanion();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Reads the list first, then m_max_member and m_profileLevel from the bytes right after
        /// it.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_members = MessageSerializer.ReadList_CompanionMember(reader);
            m_max_member = MessageSerializer.Read_UInt16(reader);
            m_profileLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a single 64-bit role id.
    /// </summary>
    public class U2GS_InviteFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_InviteFriend;

        public UInt64 m_target_roleid;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message carrying a 64-bit id followed by a name string.
    /// </summary>
    public class GS2U_RecvInviteFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RecvInviteFriend;

        public UInt64 m_companionID;
        public String m_name = String.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RecvInviteFriend ret = new GS2U_RecvInviteFriend();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// The id is fixed-width, so the string always starts eight bytes in at natural widths, and
        /// its length sets where the message ends.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_companionID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a 64-bit id followed by a boolean flag.
    /// </summary>
    public class U2GS_AgreeInvite : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AgreeInvite;

        public UInt64 m_companionID;
        public bool m_isAgree;

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Id first, then the flag; the flag uses Write_Boolean's encoding.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_companionID);
            MessageSerializer.Write_Boolean(writer, m_isAgree);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a single 64-bit role id, laid out the same way as U2GS_InviteFriend; only
    /// the ID tells them apart.
    /// </summary>
    public class U2GS_KickCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KickCompanion;

        public UInt64 m_target_roleid;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_ExitCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ExitCompanion;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a single 64-bit role id.
    /// </summary>
    public class U2GS_ToTargetFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ToTargetFriend;

        public UInt64 m_target_roleid;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message carrying a 32-bit map id and two floats. The map id here is UInt32, while
    /// U2GS_RequestAutoDeal and U2GS_GoonCopyMap write a UInt16 map id.
    /// </summary>
    public class GS2U_ToTargetFriendAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ToTargetFriendAck;

        public UInt32 m_mapID;
        public float m_x;
        public float m_y;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ToTargetFriendAck ret = new GS2U_ToTargetFriendAck();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Reads the map id and then the two coordinates with Read_Single, in the same order they
        /// are declared.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with no fields and an empty payload.
    /// </summary>
    public class U2GS_InviteToMe : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_InviteToMe;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message carrying a 64-bit id, a name string, a 32-bit map id and two floats. The string sits
    /// between the id and the map id, so the position of the map id and coordinates depends on the
    /// name's length.
    /// </summary>
    public class GS2U_InviteFriendToMe : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InviteFriendToMe;

        public UInt64 m_inviteRoleID;
        public String m_inviteName = String.Empty;
        public UInt32 m_mapID;
        public float m_x;
        public float m_y;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InviteFriendToMe ret = new GS2U_InviteFriendToMe();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Five reads in a fixed order; the string read decides where the map id and the two
        /// Read_Single coordinates start.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_inviteRoleID = MessageSerializer.Read_UInt64(reader);
            m_inviteName = MessageSerializer.Read_String(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a 64-bit id followed by a boolean.
    /// </summary>
    public class U2GS_ToTargetFriendResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ToTargetFriendResult;

        public UInt64 m_inviteRoleID;
        public bool m_comming;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_inviteRoleID);
            MessageSerializer.Write_Boolean(writer, m_comming);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as one 16-bit value.
    /// </summary>
    public class U2GS_ChangePoseID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangePoseID;

        public UInt16 m_poseID;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_poseID);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message carrying a byte flag followed by a 32-bit map id.
    /// </summary>
    public class GS2U_BossBattleState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BossBattleState;

        public byte m_flag;
        public UInt32 m_mapID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BossBattleState ret = new GS2U_BossBattleState();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// The flag is read first and the map id second, for five bytes at natural widths.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_EnterBossBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterBossBattle;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with only Create and Deserialize, like the GS2U ones, whose body is one 64-bit
    /// value.
    /// </summary>
    public class UpdataHurtToBoss : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_UpdataHurtToBoss;

        public UInt64 m_hurt;

        public static BaseMessage Create(BinaryReader s)
        {
            UpdataHurtToBoss ret = new UpdataHurtToBoss();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Reads one UInt64; the returned count is whatever Read_UInt64 consumed.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_hurt = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Same layout as UpdataHurtToBoss, a single UInt64, so only the ID distinguishes the two.
    /// </summary>
    public class UpdataGuildHurtToBoss : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_UpdataGuildHurtToBoss;

        public UInt64 m_hurt;

        public static BaseMessage Create(BinaryReader s)
        {
            UpdataGuildHurtToBoss ret = new UpdataGuildHurtToBoss();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_hurt = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Record of a name string followed by a 64-bit value; the name's length sets where the value
    /// starts.
    /// </summary>
    public class BossRankInfo : SerializeAble
    {
        public String m_name = String.Empty;
        public UInt64 m_hurt;

        /// <summary>
        /// Writes the string before the number; Deserialize reads them back in that order.
        /// </summary>
        public override Int32 Serialize(BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt64(writer, m_hurt);
            return (int)(writer.BaseStream.Position - intbegin);
        }

        public override Int32 Deserialize(BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_name = MessageSerializer.Read_String(reader);
            m_hurt = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with two 32-bit numbers followed by two lists of the same BossRankInfo record type.
    /// </summary>
    public class GS2U_BossBattleRankResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BossBattleRankResult;

        public UInt32 m_curRankNum;
        public UInt32 m_curGuildRankNum;
        public System.Collections.Generic.List<BossRankInfo> m_rankList;
        public System.Collections.Generic.List<BossRankInfo> m_guildrankList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BossBattleRankResult ret = new GS2U_BossBattleRankResult();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// The two counts come first, then two lists; because both lists share one element type,
        /// only read order tells them apart.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_curRankNum = MessageSerializer.Read_UInt32(reader);
            m_curGuildRankNum = MessageSerializer.Read_UInt32(reader);
            // The first list is read into m_rankList and the second into m_guildrankList; swapping
            // these lines would swap the two rankings without any parse error.
            m_rankList = MessageSerializer.ReadList_BossRankInfo(reader);
            m_guildrankList = MessageSerializer.ReadList_BossRankInfo(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message whose body is one 64-bit value.
    /// </summary>
    public class GS2U_SendGuildCopyOpenTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendGuildCopyOpenTime;

        public UInt64 m_time;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendGuildCopyOpenTime ret = new GS2U_SendGuildCopyOpenTime();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message with both Serialize and Deserialize, so the same class can be written and read back;
    /// the two methods use the same UInt32 map id layout.
    /// </summary>
    public class ActiveGuildCopy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_ActiveGuildCopy;

        public UInt32 m_mapID;

        /// <summary>
        /// Factory that builds an instance and fills it from the reader, like the other readable
        /// messages.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            ActiveGuildCopy ret = new ActiveGuildCopy();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Writes the map id as UInt32, which is the width Deserialize reads, so a write followed
        /// by a read round-trips the value.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapID);
            return (int)(writer.BaseStream.Position - intbegin);
        }
        /// <summary>
        /// Must stay symmetric with Serialize above; changing the width in only one of them breaks
        /// the round trip.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_mapID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a 32-bit map id.
    /// </summary>
    public class U2GS_EnterGuildCopy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterGuildCopy;

        public UInt32 m_mapID;

        public override MessageType GetId()
        {
            return ID;
        }

        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapID);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Message carrying a boolean flag followed by a 64-bit value.
    /// </summary>
    public class GS2U_IsGuildCopyOpen : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_IsGuildCopyOpen;

        public bool m_flag;
        public UInt64 m_time;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_IsGuildCopyOpen ret = new GS2U_IsGuildCopyOpen();
            ret.Deserialize(s);
            return ret;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Reads the boolean and then the UInt64; the flag's size comes from Read_Boolean's
        /// encoding.
        /// </summary>
        public override Int32 Deserialize(System.IO.BinaryReader reader)
        {
            Int64 intbegin = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Boolean(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - intbegin);
        }
    }


    /// <summary>
    /// Request written as a 16-bit map id, narrower than the UInt32 map ids in the guild copy
    /// messages.
    /// </summary>
    public class U2GS_RequestAutoDeal : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestAutoDeal;

        public UInt16 m_mapID;

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Writes the UInt16 map id only, so the body is two bytes at natural width.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_mapID);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }

    /// <summary>
    /// Request written as a 16-bit map id, the same layout as U2GS_RequestAutoDeal; only the ID
    /// distinguishes them.
    /// </summary>
    public class U2GS_GoonCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GoonCopyMap;

        public UInt16 m_mapID;

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Writes only the UInt16 map id and returns the bytes written.
        /// </summary>
        public override Int32 Serialize(System.IO.BinaryWriter writer)
        {
            Int64 intbegin = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_mapID);
            return (int)(writer.BaseStream.Position - intbegin);
        }
    }
}
