/*
 * Defines the team messages. Client requests only Serialize their fields, and server notices are
 * built by a static Create that runs Deserialize from the reader's current position.
 * TeamMemberLocation is a record that is read as a list to carry member positions. As in the other
 * message files, each method returns the distance the stream moved, and the order of its calls is
 * the wire layout.
 */
using System;
using System.IO;
using System.Collections.Generic;


namespace Network.Messages
{
    // 玩家团队操作;
    public class U2GS_TeamOp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TeamOp;

        /// <summary>
        /// All three fields are written on every send; nothing here changes the layout by operation
        /// type.
        /// </summary>
        public byte m_operateType;
        public UInt64 m_operatedID;
        public UInt64 m_param1;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TeamOp;
        }

        /// <summary>
        /// Operation byte first, then the operated ID and m_param1 as two UInt64 values.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            var beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte( writer, m_operateType );
            MessageSerializer.Write_UInt64( writer, m_operatedID );
            MessageSerializer.Write_UInt64( writer, m_param1 );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 收到邀请加入队伍
    public class GS2U_InviteUJoinTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InviteUJoinTeam;

        public int m_copyMapID;
        public UInt64 m_inviterPlayerID;
        /// <summary>
        /// Starts empty so the name is not null on a freshly built message; Deserialize then
        /// replaces it with whatever Read_String returns.
        /// </summary>
        public string m_inviterPlayerName = string.Empty;
        public UInt64 m_guildID;
        public string m_guildName = string.Empty;
        public byte m_friendState;


        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_InviteUJoinTeam newMsg = new GS2U_InviteUJoinTeam();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InviteUJoinTeam;
        }

        /// <summary>
        /// Reads map ID, inviter ID and name, guild ID and name, and then the friend-state byte.
        /// The two strings make the body length vary, so every later field relies on the strings
        /// being read in this exact order.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            m_copyMapID = MessageSerializer.Read_Int32( reader );
            m_inviterPlayerID = MessageSerializer.Read_UInt64( reader );
            m_inviterPlayerName = MessageSerializer.Read_String( reader );
            m_guildID = MessageSerializer.Read_UInt64( reader );
            m_guildName = MessageSerializer.Read_String( reader );
            m_friendState = MessageSerializer.Read_Byte( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    public class U2GS_AckInviteJoinTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AckInviteJoinTeam;
        public byte m_isAgree;
        public UInt64 m_inviterPlayerID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AckInviteJoinTeam;
        }

        /// <summary>
        /// Answer byte first, then the inviter's ID. m_isAgree is sent as it is, without any check
        /// of its value.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            var beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte( writer, m_isAgree );
            MessageSerializer.Write_UInt64( writer, m_inviterPlayerID );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 队伍重置
    public class GS2U_TeamReset : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamReset;

        public int m_reason; // 0：队长离开队伍,1：需要副本，需求的等级、物品装备不满足条件


        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TeamReset newMsg = new GS2U_TeamReset();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamReset;
        }

        /// <summary>
        /// Only the Int32 reason is read, and any value outside those in the field comment is kept
        /// as it is.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;
            m_reason = MessageSerializer.Read_Int32( reader );
            return (int)( reader.BaseStream.Position - beginPos );
        }

    }
    // 队友离开队伍但留在副本
    public class GS2U_TeammateLeave : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeammateLeave;

        public UInt64 m_teammateID;

        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TeammateLeave newMsg = new GS2U_TeammateLeave();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeammateLeave;
        }

        /// <summary>
        /// The body is the teammate's UInt64 ID alone.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            m_teammateID = MessageSerializer.Read_UInt64( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }
}

namespace Network.Messages
{
    /// <summary>
    /// Position record for one member: the player ID, then x and y as single-precision floats,
    /// written and read in that order.
    /// </summary>
    public class TeamMemberLocation : SerializeAble
    {
        public UInt64 m_playerID;
        public float m_x;
        public float m_y;

        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64( writer,m_playerID );
            MessageSerializer.Write_Single( writer,m_x );
            MessageSerializer.Write_Single( writer,m_y );
            return (int)( writer.BaseStream.Position - beginPos );
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;
            m_playerID = MessageSerializer.Read_UInt64( reader );
            m_x = MessageSerializer.Read_Single( reader );
            m_y = MessageSerializer.Read_Single( reader );
            return (int)( reader.BaseStream.Position - beginPos );
        }
    }

    /// <summary>
    /// Server notice whose whole body is a list of TeamMemberLocation entries, read by
    /// ReadList_TeamMemberLocation.
    /// </summary>
    public class GS2U_TeammateLocation : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeammateLocation;

        public List<TeamMemberLocation> m_teammateLocations; // 队员位置信息


        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TeammateLocation newMsg = new GS2U_TeammateLocation();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeammateLocation;
        }

        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            m_teammateLocations = MessageSerializer.ReadList_TeamMemberLocation( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }
}

namespace Network.Messages
{
    // 客户端请求团队自动匹配
    public class U2GS_QuickTeamMatch : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QuickTeamMatch;

        /// <summary>
        /// Map IDs are UInt16 here, while GS2U_InviteUJoinTeam and GS2U_TeamLeaderStartCopymap
        /// carry map IDs as Int32.
        /// </summary>
        public List<UInt16> m_mapList;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuickTeamMatch;
        }

        public override int Serialize( BinaryWriter writer )
        {
            var beginPos = writer.BaseStream.Position;

            // The list is the whole body and is handed unchanged to WriteList_UInt16.
            MessageSerializer.WriteList_UInt16( writer, m_mapList );

            return (int)( writer.BaseStream.Position - beginPos );
        }
    }

    // 服务器对请求团队自动匹配的答复
    public class GS2U_QuickTeamMatchAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QuickTeamMatchAck;
        
        public int m_result; // 请求结果，0 成功，1排队人数已满,2玩家等级不满足条件,3已经在队列,4自动匹配失败

        public UInt64 m_startTime; // 开始匹配的时间;

        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_QuickTeamMatchAck newMsg = new GS2U_QuickTeamMatchAck();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_QuickTeamMatchAck;
        }

        /// <summary>
        /// Reads the result and then the start time. Both are read even when m_result reports a
        /// failure, so the sender must always include the time field or the stream would fall out
        /// of step.
        /// </summary>
        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            m_result = MessageSerializer.Read_Int32( reader );
            m_startTime = MessageSerializer.Read_UInt64( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }

    }

    // 队长开始进入副本
    public class GS2U_TeamLeaderStartCopymap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamLeaderStartCopymap;

        public int m_copyMapID;

        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TeamLeaderStartCopymap newMsg = new GS2U_TeamLeaderStartCopymap();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamLeaderStartCopymap;
        }

        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            // The body is the Int32 map ID alone.
            m_copyMapID = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }

    }

    /// <summary>
    /// Server notice of one teammate's answer: that player's UInt64 ID followed by a byte flag,
    /// read in that order.
    /// </summary>
    public class GS2U_TeammateStartCopymapAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeammateStartCopymapAck;

        public UInt64 m_playerID;
        public byte m_isAgree;


        public static BaseMessage Create( BinaryReader s )
        {
            GS2U_TeammateStartCopymapAck newMsg = new GS2U_TeammateStartCopymapAck();
            newMsg.Deserialize( s );
            return newMsg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeammateStartCopymapAck;
        }

        public override int Deserialize( BinaryReader reader )
        {
            var beginPos = reader.BaseStream.Position;

            m_playerID = MessageSerializer.Read_UInt64( reader );
            m_isAgree = MessageSerializer.Read_Byte( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }

    }

    // 请求通知队长更换;
    public class U2GS_NoticeLeader : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_NoticeLeader;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_NoticeLeader;
        }

        /// <summary>
        /// No body is written, so this returns 0 and the message type alone carries the request.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            var beginPos = writer.BaseStream.Position;

            return (int)( writer.BaseStream.Position - beginPos );
        }

    }

}
