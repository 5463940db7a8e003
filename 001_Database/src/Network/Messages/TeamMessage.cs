/*
 * Defines the team messages exchanged with the game server, along with the record types nested
 * inside some of them. The sending classes override only Serialize, which writes their public
 * fields in declaration order. The receiving classes pair a static Create factory with
 * Deserialize, which reads fields back in the same fixed order. NearTeamInfo, FightingCapacityInfo
 * and NotTeamMemberInfo work in both directions and reach replies through MessageSerializer's list
 * readers. Every Serialize and Deserialize returns its body size as the stream position after
 * minus the position before, so the underlying stream must support Position.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// 服务器主动通知队伍里的其他人，那个谁谁谁离开队伍了。
    /// </summary>
    public class GS2U_TeammateLeaveAwayTeam : BaseMessage
    {
        /// <summary>
        /// The ID constant and GetId name the same enum member. If one is retargeted without the
        /// other, code that reads ID and code that calls GetId will disagree about which message
        /// this is.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_TeammateLeaveAwayTeam;

        /// <summary>
        /// Both fields are filled only by Deserialize. The team-type byte is kept raw and is not
        /// mapped to any team kind here.
        /// </summary>
        public byte m_teamType;
        public UInt64 m_teammateID;

        /// <summary>
        /// Constructs an empty message and fills it from the reader's current position. The byte
        /// count that Deserialize returns is discarded, so a caller can learn how far it read only
        /// from the stream position.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeammateLeaveAwayTeam ret = new GS2U_TeammateLeaveAwayTeam();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeammateLeaveAwayTeam;
        }

        override public int Deserialize(BinaryReader reader)
        {
            // Position is captured before any read so that the return value covers only this body.
            // For example, a start at 40 and an end at 49 yields 9. Reading Position on a stream
            // that cannot seek throws NotSupportedException.
            long position = reader.BaseStream.Position;


            // The fields carry no tags, so the team-type byte must come before the teammate ID.
            // Swapping these two reads would misinterpret both values.
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_teammateID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 服务器主动通知队伍里的其他人，队伍的队长更换了
    /// </summary>
    public class GS2U_TeamChangeLeader : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamChangeLeader;

        /// <summary>
        /// Same layout as the leave notice: a team-type byte followed by an unsigned 64-bit ID,
        /// which here holds the new leader.
        /// </summary>
        public byte m_teamType;
        public UInt64 m_newLeaderID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamChangeLeader ret = new GS2U_TeamChangeLeader();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamChangeLeader;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            // Read order matches the field order above. The sender must write the byte first and
            // then the 64-bit ID.
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_newLeaderID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 附近的队伍（未满）
    /// </summary>
    public class U2GS_RequestNearByTeamInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestNearByTeamInfo;

        /// <summary>
        /// The only body field of this request. Serialize writes it as a single byte, so values
        /// range from 0 to 255.
        /// </summary>
        public byte m_teamType;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestNearByTeamInfo;
        }

        override public int Serialize(BinaryWriter writer)
        {
            // Returns how far the writer advanced, computed the same way as in the readers. For
            // example, a start at 0 and an end at 1 returns 1.
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Byte(writer, m_teamType);

            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// Entry in the nearby-team list. Serialize and Deserialize walk the same nine fields in
    /// identical order, and that shared order is the wire layout. Inserting or moving a field in
    /// one method without the other shifts every field after it.
    /// </summary>
    public class NearTeamInfo : SerializeAble
    {
        public Int64 m_teamID;
        public UInt64 m_leaderID;
        /// <summary>
        /// Starts as String.Empty, so a freshly built instance passes a non-null name to
        /// Write_String.
        /// </summary>
        public String m_leaderName = String.Empty;
        /// <summary>
        /// Signed 16-bit, unlike the unsigned 16-bit level in NotTeamMemberInfo, so the two records
        /// are not interchangeable on the wire.
        /// </summary>
        public Int16 m_leaderLevel;
        public byte m_numberOfTeam;
        public uint m_career;
        public byte m_race;
        public byte m_sex;
        public int m_head;

        public override int Serialize(BinaryWriter writer)
        {
            // The returned size covers all nine writes, including the variable-length name. The
            // size therefore differs from one entry to another.
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Int64(writer, m_teamID);
            MessageSerializer.Write_UInt64(writer, m_leaderID);
            MessageSerializer.Write_String(writer, m_leaderName);
            MessageSerializer.Write_Int16(writer, m_leaderLevel);
            MessageSerializer.Write_Byte(writer, m_numberOfTeam);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);

            return (int)(writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            // Reads in exactly the order Serialize writes. The string sits third, so its length
            // decides where the level and the remaining fields begin.
            m_teamID = MessageSerializer.Read_Int64(reader);
            m_leaderID = MessageSerializer.Read_UInt64(reader);
            m_leaderName = MessageSerializer.Read_String(reader);
            m_leaderLevel = MessageSerializer.Read_Int16(reader);
            m_numberOfTeam = MessageSerializer.Read_Byte(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 附近的队伍
    /// </summary>
    public class GS2U_NearTeamInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NearTeamInfo;

        public byte m_teamType;
        /// <summary>
        /// Null until Deserialize runs, which replaces it outright with the list MessageSerializer
        /// builds rather than adding to an existing one.
        /// </summary>
        public List<NearTeamInfo> m_teamInfoList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NearTeamInfo ret = new GS2U_NearTeamInfo();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_NearTeamInfo;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_teamType = MessageSerializer.Read_Byte(reader);
            // The list comes directly after the team-type byte. No separate count is read in this
            // method, because any length information is handled inside ReadList_NearTeamInfo.
            m_teamInfoList = MessageSerializer.ReadList_NearTeamInfo(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 队伍地图打开关闭
    /// </summary>
    public class U2GS_IsOpenMapPanel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_IsOpenMapPanel;

        /// <summary>
        /// The whole body is this flag, and Write_Boolean decides how it is encoded.
        /// </summary>
        public bool m_isOpen;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_IsOpenMapPanel;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Boolean(writer, m_isOpen);

            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 开始创建队伍
    /// </summary>
    public class U2GS_QuickTeamStart : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QuickTeamStart;

        /// <summary>
        /// Unsigned 32-bit map ID and the only field sent.
        /// </summary>
        public uint m_mapID;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuickTeamStart;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // A single write, so the return value is whatever width Write_UInt32 produces.
            MessageSerializer.Write_UInt32(writer, m_mapID);

            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 点击加入队伍
    /// </summary>
    public class U2GS_QuickJoinTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QuickJoinTeam;

        public UInt64 m_roleID;
        public uint m_mapID;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuickJoinTeam;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // The role ID is written before the map ID, so the receiving side must read them in
            // that order.
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_UInt32(writer, m_mapID);

            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// Pairs a role ID with a fighting-capacity value, both unsigned 64-bit. Both methods use
    /// role-then-capacity order.
    /// </summary>
    public class FightingCapacityInfo : SerializeAble
    {
        public UInt64 m_roleID;
        public UInt64 m_fightingCapacity;

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64( writer, m_roleID );
            MessageSerializer.Write_UInt64( writer, m_fightingCapacity );

            return (int)(writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;

            m_roleID = MessageSerializer.Read_UInt64( reader );
            m_fightingCapacity = MessageSerializer.Read_UInt64( reader );

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 请求战力
    /// </summary>
    public class U2GS_RequestFightingCapacity : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestFightingCapacity;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestFightingCapacity;
        }

        override public int Serialize(BinaryWriter writer)
        {
            // Nothing is written between the two position reads, so Serialize always returns 0 and
            // the message type alone makes up the request.
            long position = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 同步战力
    /// </summary>
    public class GS2U_RequestFightingCapacity : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestFightingCapacity;

        /// <summary>
        /// Null until Deserialize runs. The reply body is nothing but this list.
        /// </summary>
        public List<FightingCapacityInfo> m_fightingCapacityInfos;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestFightingCapacity ret = new GS2U_RequestFightingCapacity();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestFightingCapacity;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;

            // The whole body is one list of role and capacity pairs, with nothing before or after
            // it.
            m_fightingCapacityInfos = MessageSerializer.ReadList_FightingCapacityInfo(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 开始组队成功
    /// </summary>
    public class GS2U_FastTeamAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FastTeamAck;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FastTeamAck ret = new GS2U_FastTeamAck();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_FastTeamAck;
        }

        override public int Deserialize(BinaryReader reader)
        {
            // No fields are read, so Deserialize always returns 0 and the message's arrival is its
            // entire content.
            long position = reader.BaseStream.Position;


            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 取消组队
    /// </summary>
    public class U2GS_CancelFastTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CancelFastTeam;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_CancelFastTeam;
        }

        override public int Serialize(BinaryWriter writer)
        {
            // Empty body, so Serialize always returns 0.
            long position = writer.BaseStream.Position;


            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 组队成功
    /// </summary>
    public class GS2U_FastTeamSucc : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FastTeamSucc;

        /// <summary>
        /// Unsigned 16-bit, so values range from 0 to 65535.
        /// </summary>
        public UInt16 m_time;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FastTeamSucc ret = new GS2U_FastTeamSucc();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_FastTeamSucc;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            // The single field in this body.
            m_time = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 用于显示的玩家
    /// </summary>
    public class NotTeamMemberInfo : SerializeAble
    {
        public UInt64 m_id;
        /// <summary>
        /// Defaults to string.Empty, so an unset name is still written as a non-null string.
        /// </summary>
        public string m_name = string.Empty;
        public UInt16 m_level;
        public UInt32 m_career;
        public byte m_race;
        public byte m_sex;
        public Int32 m_head;
        public UInt32 m_serverID;             //服务器ID;

        /// <summary>
        /// Writes eight fields in fixed order, ending with m_serverID. Deserialize mirrors this
        /// order exactly, so any added field must go into both methods at the same position.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32( writer, m_head );
            MessageSerializer.Write_UInt32( writer, m_serverID );

            return (int)(writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            // The name is the second field, so its encoded length shifts the offsets of the level,
            // career, race, sex, head and server ID that follow.
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_serverID = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 附近玩家请求
    /// </summary>
    public class U2GS_NearbyPlayer_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_NearbyPlayer_Request;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_NearbyPlayer_Request;
        }

        override public int Serialize(BinaryWriter writer)
        {
            // Empty body: no writes happen between the position reads, so the result is always 0.
            long position = writer.BaseStream.Position;


            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 附近玩家返回
    /// </summary>
    public class GS2U_NearbyPlayer_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NearbyPlayer_Ack;

        /// <summary>
        /// Null until Deserialize assigns the list that ReadList_NotTeamMemberInfo returns.
        /// </summary>
        public List<NotTeamMemberInfo> m_list;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NearbyPlayer_Ack ret = new GS2U_NearbyPlayer_Ack();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_NearbyPlayer_Ack;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_list = MessageSerializer.ReadList_NotTeamMemberInfo(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// 本线路附近的招募队伍
    /// </summary>
    public class GS2U_QueryTeamListThisLineAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryTeamListThisLineAck;

        public List<TeamSnapshot> m_teamSnapshot;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_QueryTeamListThisLineAck ret = new GS2U_QueryTeamListThisLineAck();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_QueryTeamListThisLineAck;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            // The body is this single list, read by ReadList_TeamSnapshot with nothing before or
            // after it.
            m_teamSnapshot = MessageSerializer.ReadList_TeamSnapshot(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }
}
