/*
 * Defines the binary records for team and player-list traffic between a client and a game server.
 * Classes named U2GS override only Serialize. Classes named GS2U override only Deserialize and are
 * built through a static Create factory. The SerializeAble records (member info, base info,
 * snapshots) do both, so they can sit inside messages and lists. Every field goes through a
 * MessageSerializer call, so the order and type of those calls is the wire layout, and writer and
 * reader must match it exactly. Each method measures its own size as the stream position at exit
 * minus the position at entry, and messages reach nested records only through MessageSerializer
 * helpers such as Read_TeamBaseInfo and ReadList_TeamSnapshot.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;


namespace Network.Messages
{
    /// <summary>
    /// Server-to-client notice holding a sender role name and a 16-bit map id. The string is read
    /// first and the map id second, so swapping the two reads would misplace every byte after the
    /// string.
    /// </summary>
    public class GS2U_ReceiveNotice : BaseMessage
    {
        /// <summary>
        /// Compile-time copy of the type tag. GetId returns the same enum value, so the two must
        /// change together, or code that compares against ID and code that calls GetId would see
        /// different types.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_ReceiveNotice;

        /// <summary>
        /// Runtime form of the tag, overridden from BaseMessage. Every class in this file returns
        /// the same value as its own ID constant.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReceiveNotice;
        }

        /// <summary>
        /// Factory with a fixed signature, so one can be kept per message type: it makes an empty
        /// instance, fills it from the reader and returns it as BaseMessage. The byte count from
        /// Deserialize is discarded, and the reader is left just past this message's fields.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReceiveNotice note = new GS2U_ReceiveNotice();
            note.Deserialize(s);
            return note;
        }

        /// <summary>
        /// Starts as string.Empty rather than null, so an instance that was never deserialized
        /// still holds a non-null name.
        /// </summary>
        public string m_sendRoleName = string.Empty;
        public ushort m_mapID;

        public override int Deserialize(BinaryReader reader)
        {
            // Deserialize returns the bytes consumed: the position after the reads minus the
            // position before. For example, starting at 40 and ending at 52 gives 12. Getting
            // Stream.Position on a stream that cannot seek throws NotSupportedException, so every
            // method here needs a seekable base stream.
            long startPos = reader.BaseStream.Position;
            m_sendRoleName = MessageSerializer.Read_String(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
    
    /// <summary>
    /// Member record made only of numeric fields, used by GS2U_UpdateMemberExInfo. Its layout
    /// differs from TeamMemberInfo: m_hpPercent is 16-bit here and 8-bit there, and
    /// m_copyMapLeftCount follows m_mapInstanceID. Bytes of one record cannot be read with the
    /// other's code.
    /// </summary>
    public class TeamMemberInfoEx : SerializeAble
    {
        public ulong m_playerID;
        public ulong m_code;
        public ushort m_level;
        public ushort m_hpPercent;
        public ushort m_mapID;
        public uint m_groupID;
        public ulong m_mapInstanceID;
        public ushort m_copyMapLeftCount;
        public uint m_actionPoint;
        public ulong m_force;
        public ushort m_assistMapID;
        public float m_x;
        public float m_y;
        public uint m_serverID;

        /// <summary>
        /// Writes all fourteen fields in declaration order, ending with m_serverID. Deserialize
        /// below reads them in exactly this sequence and at the same widths, so any change must be
        /// mirrored there.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // Records the starting offset before any write, so the return value counts only this
            // record's bytes, even when it is written in the middle of a larger message.
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt16(writer, m_hpPercent);
            MessageSerializer.Write_UInt16(writer, m_mapID);
            MessageSerializer.Write_UInt32(writer, m_groupID);
            MessageSerializer.Write_UInt64(writer, m_mapInstanceID);
            MessageSerializer.Write_UInt16(writer, m_copyMapLeftCount);
            MessageSerializer.Write_UInt32(writer, m_actionPoint);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt16(writer, m_assistMapID);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_UInt32(writer, m_serverID);
            return (int)(writer.BaseStream.Position - startPos);
        }

        /// <summary>
        /// Reads the fields back in the order Serialize wrote them. If a read throws partway, the
        /// fields assigned before it already hold new values and the rest keep their old ones.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_hpPercent = MessageSerializer.Read_UInt16(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            m_groupID = MessageSerializer.Read_UInt32(reader);
            m_mapInstanceID = MessageSerializer.Read_UInt64(reader);
            m_copyMapLeftCount = MessageSerializer.Read_UInt16(reader);
            m_actionPoint = MessageSerializer.Read_UInt32(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_assistMapID = MessageSerializer.Read_UInt16(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_serverID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Full member record with identity, guild, appearance, map and position, used as list items in
    /// GS2U_MyTeamInfo and GS2U_TeamInfo and singly in GS2U_NewMemberJoin and
    /// GS2U_AddTeamMemberInfo. It has three string fields placed between numbers, so a later field
    /// is at its right offset only after each earlier string has been consumed.
    /// </summary>
    public class TeamMemberInfo : SerializeAble
    {
        public ulong m_playerID;
        public ulong m_code;
        /// <summary>
        /// Like m_guildName and m_customInfo, this starts as string.Empty, so a record built in
        /// code and serialized without setting it passes an empty string rather than null.
        /// </summary>
        public string m_playerName = string.Empty;
        public ulong m_guildID;
        public string m_guildName = string.Empty;
        public ulong m_force;
        public ushort m_level;
        public uint m_career;
        public byte m_race;
        public byte m_sex;
        public int m_head;
        /// <summary>
        /// A single byte here, written with Write_Byte, unlike the 16-bit m_hpPercent in
        /// TeamMemberInfoEx.
        /// </summary>
        public byte m_hpPercent;
        public ushort m_mapID;
        public uint m_groupID;
        public ulong m_mapInstanceID;
        public ushort m_assistMapID;
        public float m_x;
        public float m_y;
        public string m_customInfo = string.Empty;
        public ushort m_copyMapLeftCount;
        public uint m_actionPoint;
        public uint m_serverID;

        /// <summary>
        /// Writes all 22 fields in declaration order. m_customInfo sits between the coordinates and
        /// m_copyMapLeftCount, so the last three numbers come after a string whose length varies.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_String(writer, m_playerName);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.Write_String(writer, m_guildName);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);
            MessageSerializer.Write_Byte(writer, m_hpPercent);
            MessageSerializer.Write_UInt16(writer, m_mapID);
            MessageSerializer.Write_UInt32(writer, m_groupID);
            MessageSerializer.Write_UInt64(writer, m_mapInstanceID);
            MessageSerializer.Write_UInt16(writer, m_assistMapID);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_String(writer, m_customInfo);
            MessageSerializer.Write_UInt16(writer, m_copyMapLeftCount);
            MessageSerializer.Write_UInt32(writer, m_actionPoint);
            MessageSerializer.Write_UInt32(writer, m_serverID);

            return (int)(writer.BaseStream.Position - startPos);
        }

        /// <summary>
        /// Mirror of Serialize, with the same 22 calls in the same order using the matching Read_
        /// methods. Two records that differ only in player name return different lengths, because
        /// the strings are part of the measured span.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_playerName = MessageSerializer.Read_String(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_hpPercent = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            m_groupID = MessageSerializer.Read_UInt32(reader);
            m_mapInstanceID = MessageSerializer.Read_UInt64(reader);
            m_assistMapID = MessageSerializer.Read_UInt16(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_customInfo = MessageSerializer.Read_String(reader);
            m_copyMapLeftCount = MessageSerializer.Read_UInt16(reader);
            m_actionPoint = MessageSerializer.Read_UInt32(reader);
            m_serverID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Team header with team id, leader id, m_copyMapID, m_canBeSearched and m_searchStartTime, all
    /// numeric. It leads GS2U_MyTeamInfo, forms the whole body of GS2U_UpdateTeamInfo and leads
    /// each TeamSnapshot, so one layout change here affects all three.
    /// </summary>
    public class TeamBaseInfo : SerializeAble
    {
        public ulong m_teamID;
        public ulong m_leaderID;
        public int m_copyMapID;
        /// <summary>
        /// Carried as a signed 32-bit int. Nothing in this code limits it to particular values;
        /// Serialize writes whatever it holds.
        /// </summary>
        public int m_canBeSearched;
        public ulong m_searchStartTime;

        /// <summary>
        /// Writes teamID, leaderID, copyMapID, canBeSearched, searchStartTime in that order.
        /// Deserialize reads the same five fields back in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_teamID);
            MessageSerializer.Write_UInt64(writer, m_leaderID);
            MessageSerializer.Write_Int32(writer, m_copyMapID);
            MessageSerializer.Write_Int32(writer, m_canBeSearched);
            MessageSerializer.Write_UInt64(writer, m_searchStartTime);

            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamID = MessageSerializer.Read_UInt64(reader);
            m_leaderID = MessageSerializer.Read_UInt64(reader);
            m_copyMapID = MessageSerializer.Read_Int32(reader);
            m_canBeSearched = MessageSerializer.Read_Int32(reader);
            m_searchStartTime = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Full team state for the receiving client: a TeamBaseInfo header followed by a list of
    /// TeamMemberInfo.
    /// </summary>
    public class GS2U_MyTeamInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MyTeamInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MyTeamInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MyTeamInfo note = new GS2U_MyTeamInfo();
            note.Deserialize(s);
            return note;
        }

        /// <summary>
        /// Both fields are null on a new instance and are only assigned by Deserialize.
        /// </summary>
        public TeamBaseInfo m_base;
        public List<TeamMemberInfo> m_infos;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_base = MessageSerializer.Read_TeamBaseInfo(reader);
            // The list is read from where the header ended, so reading the list before the header
            // would take header bytes as list data.
            m_infos = MessageSerializer.ReadList_TeamMemberInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Carries only a TeamBaseInfo with no member list. A single Read_TeamBaseInfo call covers the
    /// whole body.
    /// </summary>
    public class GS2U_UpdateTeamInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateTeamInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateTeamInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateTeamInfo note = new GS2U_UpdateTeamInfo();
            note.Deserialize(s);
            return note;
        }

        public TeamBaseInfo m_base;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_base = MessageSerializer.Read_TeamBaseInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Wraps one TeamMemberInfoEx, the numeric-only member record, read through
    /// Read_TeamMemberInfoEx.
    /// </summary>
    public class GS2U_UpdateMemberExInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateMemberExInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateMemberExInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateMemberExInfo note = new GS2U_UpdateMemberExInfo();
            note.Deserialize(s);
            return note;
        }

        public TeamMemberInfoEx m_infoEx;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_infoEx = MessageSerializer.Read_TeamMemberInfoEx(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Delivers one full TeamMemberInfo, with the same layout as an item of the member lists in
    /// GS2U_MyTeamInfo.
    /// </summary>
    public class GS2U_NewMemberJoin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_NewMemberJoin;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_NewMemberJoin;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_NewMemberJoin note = new GS2U_NewMemberJoin();
            note.Deserialize(s);
            return note;
        }

        public TeamMemberInfo m_info;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_info = MessageSerializer.Read_TeamMemberInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// A 64-bit player id followed by a 32-bit m_state. The code assigns no meaning to particular
    /// state values.
    /// </summary>
    public class GS2U_TeamMemberOnlineState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamMemberOnlineState;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamMemberOnlineState;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamMemberOnlineState note = new GS2U_TeamMemberOnlineState();
            note.Deserialize(s);
            return note;
        }

        public ulong m_playerID;
        public int m_state;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_state = MessageSerializer.Read_Int32(reader);

            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Request with no body. Serialize writes nothing, so the final position equals startPos and
    /// the method returns 0; the message type alone is sent.
    /// </summary>
    public class U2GS_QueryTeamListThisLine : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTeamListThisLine;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryTeamListThisLine;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Request holding a list of 32-bit map ids, written with WriteList_Int32.
    /// </summary>
    public class U2GS_QueryTeamList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTeamList;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryTeamList;
        }

        /// <summary>
        /// Not initialised here, so it stays null unless the caller assigns a list. Serialize
        /// passes whatever it holds straight to WriteList_Int32.
        /// </summary>
        public List<int> m_mapIDList;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            MessageSerializer.WriteList_Int32(writer, m_mapIDList);

            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Reduced member record used inside TeamSnapshot: identity, name, career, level, appearance,
    /// force and guild id, without the map, position or hp fields of TeamMemberInfo. Career comes
    /// before level here, the reverse of TeamMemberInfo, so the two layouts are not
    /// interchangeable.
    /// </summary>
    public class TeamMemberSnapshot : SerializeAble
    {
        public ulong m_playerID;
        public ulong m_code;
        public string m_playerName = string.Empty;
        public uint m_career;
        public ushort m_level;
        public byte m_race;
        public byte m_sex;
        public int m_head;
        public ulong m_force;
        public ulong m_guildID;
        /// <summary>
        /// Writes ten fields. m_playerName is the only string, so it is the only field whose
        /// content changes the returned length.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_String(writer, m_playerName);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_playerName = MessageSerializer.Read_String(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// One team in a team-list result: a TeamBaseInfo header, then its members as
    /// TeamMemberSnapshot items. Both parts go through MessageSerializer helpers, so every team on
    /// the wire is a header followed by a list.
    /// </summary>
    public class TeamSnapshot: SerializeAble
    {
        public TeamBaseInfo m_base;
        public List<TeamMemberSnapshot> m_members;
        /// <summary>
        /// m_base and m_members start null on a new TeamSnapshot and are passed on as they are,
        /// without a check here.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_TeamBaseInfo(writer, m_base);
            MessageSerializer.WriteList_TeamMemberSnapshot(writer, m_members);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_base = MessageSerializer.Read_TeamBaseInfo(reader);
            // The member list is read right after the header, from the position Read_TeamBaseInfo
            // left the reader at.
            m_members = MessageSerializer.ReadList_TeamMemberSnapshot(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Carries a list of TeamSnapshot, each a header plus a member list, so one
    /// ReadList_TeamSnapshot call walks two levels of nested lists.
    /// </summary>
    public class GS2U_QueryTeamListAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryTeamListAck;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_QueryTeamListAck;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_QueryTeamListAck note = new GS2U_QueryTeamListAck();
            note.Deserialize(s);
            return note;
        }

        public List<TeamSnapshot> m_teamSnapshot;
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // The returned length spans the whole nested structure. For example, if reading starts
            // at 10 and the last member of the last team ends at 310, the method returns 300.
            m_teamSnapshot = MessageSerializer.ReadList_TeamSnapshot(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
    
    /// <summary>
    /// Request holding one 32-bit m_queryType. No values for it are defined in this code.
    /// </summary>
    public class U2GS_QueryRoleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryRoleList;

        public int m_queryType;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryRoleList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_queryType);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }


    /// <summary>
    /// Player entry in GS2U_QueryRoleListAck. Here m_force is a 32-bit unsigned value, while the
    /// member records above carry m_force as 64-bit, so copying from them needs a narrowing cast,
    /// which drops bits above uint.MaxValue.
    /// </summary>
    public class OnlineMemberSnapshot: SerializeAble
    {
        public ulong m_playerID;
        public ulong m_code;
        public ulong m_guildID;
        public string m_playerName = string.Empty;
        public string m_guildName = string.Empty;
        public uint m_career;
        public ushort m_level;
        public byte m_friendState;
        public byte m_race;
        public byte m_sex;
        public int m_head;
        public uint m_force;
        /// <summary>
        /// Writes twelve fields: the three ids, the two strings, then the numbers. m_friendState is
        /// a single byte placed between m_level and m_race.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt64(writer, m_guildID);
            MessageSerializer.Write_String(writer, m_playerName);
            MessageSerializer.Write_String(writer, m_guildName);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_Byte(writer, m_friendState);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);
            MessageSerializer.Write_UInt32(writer, m_force);
            return (int)(writer.BaseStream.Position - startPos);
        }

        /// <summary>
        /// Reads in the same order Serialize writes. The two strings come before all the smaller
        /// numbers, so their lengths decide where m_career begins.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;

            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_guildID = MessageSerializer.Read_UInt64(reader);
            m_playerName = MessageSerializer.Read_String(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_friendState = MessageSerializer.Read_Byte(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_force = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// The body starts with a 32-bit m_queryType, the same type of field U2GS_QueryRoleList writes,
    /// and then the player list.
    /// </summary>
    public class GS2U_QueryRoleListAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryRoleListAck;

        public int m_queryType;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_QueryRoleListAck;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_QueryRoleListAck note = new GS2U_QueryRoleListAck();
            note.Deserialize(s);
            return note;
        }

        public List<OnlineMemberSnapshot> m_playerList;
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_queryType = MessageSerializer.Read_Int32(reader);
            // The list is read after m_queryType. With the reads swapped, the list's leading bytes
            // would land in m_queryType.
            m_playerList = MessageSerializer.ReadList_OnlineMemberSnapshot(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Small member update: a 64-bit role id, a 16-bit level, a one-byte m_hpPC and a 16-bit map
    /// id, read in that order.
    /// </summary>
    public class GS2U_TeamMemberExtInfo: BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamMemberExtInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamMemberExtInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamMemberExtInfo note = new GS2U_TeamMemberExtInfo();
            note.Deserialize(s);
            return note;
        }

        public ulong m_roleID;
        public ushort m_level;
        public byte m_hpPC;
        public ushort m_mapID;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_hpPC = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Client command with two bytes and a 64-bit target id. No values are defined here for
    /// m_teamType or m_operateType, so any byte from 0 to 255 is written as given.
    /// </summary>
    public class U2GS_OperateTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OperateTeam;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OperateTeam;
        }

        public byte m_teamType;
        public byte m_operateType;
        public ulong m_operatedID;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_teamType);
            MessageSerializer.Write_Byte(writer, m_operateType);
            MessageSerializer.Write_UInt64(writer, m_operatedID);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Invitation from the server: team type byte, invite type byte, inviter id and inviter name,
    /// read in that order. The name is last, so the fixed fields sit at set offsets from the start.
    /// </summary>
    public class GS2U_BeenInviteTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BeenInviteTeam;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BeenInviteTeam;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BeenInviteTeam note = new GS2U_BeenInviteTeam();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        public byte m_inviteType;
        public ulong m_inviterPlayerID;
        public string m_inviterPlayerName = string.Empty;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_inviteType = MessageSerializer.Read_Byte(reader);
            m_inviterPlayerID = MessageSerializer.Read_UInt64(reader);
            m_inviterPlayerName = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Client reply to an invitation. Its order is teamType, isAgree, inviteType, inviterPlayerID,
    /// which differs from GS2U_BeenInviteTeam, where inviteType follows teamType directly, so
    /// fields must be copied by name and not by position.
    /// </summary>
    public class U2GS_AckInviteTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AckInviteTeam;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AckInviteTeam;
        }

        public byte m_teamType;
        /// <summary>
        /// A byte rather than a bool; Serialize writes whatever value it holds.
        /// </summary>
        public byte m_isAgree;
        public byte m_inviteType;
        public ulong m_inviterPlayerID;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_teamType);
            MessageSerializer.Write_Byte(writer, m_isAgree);
            MessageSerializer.Write_Byte(writer, m_inviteType);
            MessageSerializer.Write_UInt64(writer, m_inviterPlayerID);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Team type byte followed by a 64-bit player id.
    /// </summary>
    public class GS2U_TeamMemberOffline : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamMemberOffline;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamMemberOffline;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamMemberOffline note = new GS2U_TeamMemberOffline();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        public ulong m_playerID;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_playerID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Team type, player id, m_code and a 16-bit level. It carries the same m_code and m_level
    /// types as the member records, but no name.
    /// </summary>
    public class GS2U_TeamMemberOnline : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamMemberOnline;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamMemberOnline;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamMemberOnline note = new GS2U_TeamMemberOnline();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        public ulong m_playerID;
        public ulong m_code;
        public ushort m_level;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Team message with a team type byte in front. It reads the team id as signed 64-bit into a
    /// long and ends with the string m_customProp after the member list, so that string is reached
    /// only after every member record is consumed.
    /// </summary>
    public class GS2U_TeamInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamInfo note = new GS2U_TeamInfo();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        /// <summary>
        /// Signed here but unsigned in TeamBaseInfo. A value with the top bit set reads as negative
        /// in this field.
        /// </summary>
        public long m_teamID;
        public ulong m_leaderID;
        public List<TeamMemberInfo> m_info_list;
        public string m_customProp = string.Empty;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_teamID = MessageSerializer.Read_Int64(reader);
            m_leaderID = MessageSerializer.Read_UInt64(reader);
            // Each TeamMemberInfo in the list has its own strings, so the position where
            // m_customProp starts depends on every member's name, guild name and custom info.
            m_info_list = MessageSerializer.ReadList_TeamMemberInfo(reader);
            m_customProp = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// One TeamMemberInfo preceded by a team type byte. The byte must be read first, or the member
    /// record would start one byte late.
    /// </summary>
    public class GS2U_AddTeamMemberInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddTeamMemberInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddTeamMemberInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddTeamMemberInfo note = new GS2U_AddTeamMemberInfo();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        public TeamMemberInfo m_memberInfo;
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_memberInfo = MessageSerializer.Read_TeamMemberInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Team type byte followed by the 64-bit id of a teammate.
    /// </summary>
    public class GS2U_DelTeammateInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DelTeammateInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DelTeammateInfo;
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DelTeammateInfo note = new GS2U_DelTeammateInfo();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;
        public ulong m_teammateID;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            m_teammateID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// The body is a single team type byte. If Read_Byte consumes one byte, Deserialize returns 1.
    /// </summary>
    public class GS2U_KickOutByLeader : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_KickOutByLeader;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_KickOutByLeader;
        }
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_KickOutByLeader note = new GS2U_KickOutByLeader();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Same one-byte body as GS2U_KickOutByLeader; only the message type tells the two apart.
    /// </summary>
    public class GS2U_TeamDisbanded : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TeamDisbanded;

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TeamDisbanded;
        }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TeamDisbanded note = new GS2U_TeamDisbanded();
            note.Deserialize(s);
            return note;
        }

        public byte m_teamType;

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            m_teamType = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Client message with two bytes, m_teamType then m_id, written in that order. Serialize writes
    /// m_id unchanged as a single byte.
    /// </summary>
    public class U2GS_LeaveAwayTeam : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LeaveAwayTeam;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LeaveAwayTeam;
        }
        public byte m_teamType;
        public byte m_id;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_teamType);
            MessageSerializer.Write_Byte(writer, m_id);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
