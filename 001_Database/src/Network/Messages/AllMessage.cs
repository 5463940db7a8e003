/*
 * Defines the binary body layouts for ranking, player-property, activity-map ranking, red-envelope
 * and riding messages, along with the small records nested inside them. Each U2GS_ class and each
 * Request class in this file only overrides Serialize. Each GS2U_ class and SyncRideItem and
 * SyncPlayerInfo only override Deserialize and add a static Create factory. The nested
 * SerializeAble records implement both directions, so they can appear inside either kind of
 * message. Every method notes the stream position before its first field and returns the position
 * difference at the end. Reads and writes go through MessageSerializer helpers, and field order in
 * code is the wire order the peer must share.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// One ranking row, readable and writable. The wire order differs from the declaration order.
    /// The writer sends the two sort bytes and the role ID before m_name, so new fields must be
    /// placed by following Serialize and Deserialize, not by following the field list. m_name
    /// starts as string.Empty, so a row built without setting it still holds a string.
    /// </summary>
    public class RankInfo : SerializeAble
    {
        public string m_name = string.Empty;
        public byte m_rankSort;
        public sbyte m_rankSortC;
        public ulong m_roleID;
        public int m_wingLevel;
        public long m_rankValue1;
        public long m_rankValue2;
        public long m_rankValue3;
        public TitleData m_title;
        public uint m_career;
        public sbyte m_race;
        public sbyte m_sex;
        public int m_head;
        public int m_level;
        /// <summary>
        /// Writes fourteen values, with a title record between the third rank value and m_career.
        /// Suppose each numeric helper writes the natural size of its type. Then the numeric fields
        /// alone come to 1+1+8+4+8+8+8+4+1+1+4+4 = 52 bytes. The returned total adds whatever
        /// Write_String and Write_TitleData emit.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // Measuring from the current position, rather than from zero, makes the result the
            // size of this row alone, even when the row is written in the middle of a list or an
            // enclosing message. Every other method in the file uses the same pattern.
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_rankSort);
            MessageSerializer.Write_SByte(writer, m_rankSortC);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_Int32(writer, m_wingLevel);
            MessageSerializer.Write_Int64(writer, m_rankValue1);
            MessageSerializer.Write_Int64(writer, m_rankValue2);
            MessageSerializer.Write_Int64(writer, m_rankValue3);
            MessageSerializer.Write_TitleData(writer, m_title);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_SByte(writer, m_race);
            MessageSerializer.Write_SByte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);
            MessageSerializer.Write_Int32(writer, m_level);
            // The position difference is a long, and it is narrowed to int for the return value.
            return (int)(writer.BaseStream.Position - _pos);
        }
        /// <summary>
        /// Mirrors Serialize step for step. Reordering, adding or dropping a read here without the
        /// same change on the writing side shifts every later field and corrupts the rest of the
        /// stream, including any rows that follow in a list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_rankSort = MessageSerializer.Read_Byte(reader);
            m_rankSortC = MessageSerializer.Read_SByte(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_wingLevel = MessageSerializer.Read_Int32(reader);
            m_rankValue1 = MessageSerializer.Read_Int64(reader);
            m_rankValue2 = MessageSerializer.Read_Int64(reader);
            m_rankValue3 = MessageSerializer.Read_Int64(reader);
            m_title = MessageSerializer.Read_TitleData(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_SByte(reader);
            m_sex = MessageSerializer.Read_SByte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_level = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming ranking result: a one-byte m_type followed by a list of RankInfo rows. This class
    /// only decodes; it has no Serialize override.
    /// </summary>
    public class GS2U_SendRank : BaseMessage
    {
        /// <summary>
        /// The new modifier hides the inherited ID member, so GS2U_SendRank.ID is a compile-time
        /// constant. GetId returns the same value when the object is reached through a BaseMessage
        /// reference.
        /// </summary>
        public new const MessageType ID = MessageType.MSG_GS2U_SendRank;
        public byte m_type;
        public List<RankInfo> m_datas;
        /// <summary>
        /// Factory for a reader positioned at the start of this message's body. It fills a fresh
        /// instance through Deserialize and returns it typed as BaseMessage. The byte count that
        /// Deserialize returns is discarded here.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendRank msg = new GS2U_SendRank();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendRank;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // Each list element is decoded with RankInfo's layout by ReadList_RankInfo, so any
            // change to RankInfo changes this message too.
            m_datas = MessageSerializer.ReadList_RankInfo(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing ranking request. Its body is the single m_type byte, and the class has no
    /// Deserialize override.
    /// </summary>
    public class U2GS_RequestRank : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestRank;
        public byte m_type;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestRank;
        }
        /// <summary>
        /// Only m_type is written, so the returned count is the size of one Write_Byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing property-list request: m_type, then the 64-bit m_roleID, in that order.
    /// </summary>
    public class U2GS_RequestPropList : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestPropList;
        public byte m_type;
        public ulong m_roleID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestPropList;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Equipment entry: a 32-bit ID followed by one quality byte. It appears only as list elements
    /// in GS2U_SendPropList.
    /// </summary>
    public class PlayerEquip : SerializeAble
    {
        public uint m_equipID;
        public byte m_quality;
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_quality);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_equipID = MessageSerializer.Read_UInt32(reader);
            m_quality = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Two-byte record pairing m_type with m_level, read in that order. It is used in the third
    /// list of GS2U_SendPropList.
    /// </summary>
    public class PlayerEquipLevel : SerializeAble
    {
        public byte m_type;
        public byte m_level;
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_level);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming property list for one role. It decodes fixed fields first and then three lists.
    /// m_race and m_sex are signed here, as they are in RankInfo.
    /// </summary>
    public class GS2U_SendPropList : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_SendPropList;
        public ulong m_roleID;
        public ulong m_playerCode;
        public uint m_career;
        public sbyte m_race;
        public sbyte m_sex;
        public int m_head;
        public int m_wingLevel;
        public List<int> m_fashionIDs;
        public List<PlayerEquip> m_equipIDList;
        public List<PlayerEquipLevel> m_equipLevelList;
        /// <summary>
        /// Same factory shape as the other incoming messages: construct, deserialize, and return as
        /// BaseMessage.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendPropList msg = new GS2U_SendPropList();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendPropList;
        }
        /// <summary>
        /// The three lists are read back to back with no separator. Where one list ends, and so
        /// where the next begins, depends entirely on how each ReadList helper reads its own
        /// length.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_playerCode = MessageSerializer.Read_UInt64(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_SByte(reader);
            m_sex = MessageSerializer.Read_SByte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_wingLevel = MessageSerializer.Read_Int32(reader);
            // m_fashionIDs is a list of signed 32-bit values read by ReadList_Int32.
            m_fashionIDs = MessageSerializer.ReadList_Int32(reader);
            m_equipIDList = MessageSerializer.ReadList_PlayerEquip(reader);
            m_equipLevelList = MessageSerializer.ReadList_PlayerEquipLevel(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming ranking refresh that carries only the m_type byte.
    /// </summary>
    public class GS2U_RefreshRank : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RefreshRank;
        public byte m_type;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RefreshRank msg = new GS2U_RefreshRank();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RefreshRank;
        }
        /// <summary>
        /// A one-byte body, so a normal return of this method is the size of one Read_Byte.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing ranking-award request with a one-byte body. Its layout is identical to
    /// U2GS_RequestRank; only the message ID tells them apart.
    /// </summary>
    public class U2GS_RequestRankAward : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestRankAward;
        public byte m_type;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestRankAward;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing activity-map ranking request, also a lone m_type byte distinguished only by its ID.
    /// </summary>
    public class U2GS_RequestActivityMapRank : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RequestActivityMapRank;
        public byte m_type;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestActivityMapRank;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Activity-map ranking row. Unlike RankInfo, the name string comes first on the wire, followed
    /// by the unsigned 32-bit m_value.
    /// </summary>
    public class ActivityMapRankData : SerializeAble
    {
        public string m_name = string.Empty;
        public uint m_value;
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt32(writer, m_value);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_name = MessageSerializer.Read_String(reader);
            m_value = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming activity-map ranking: an m_type byte, then a list of ActivityMapRankData rows
    /// decoded by their own layout.
    /// </summary>
    public class GS2U_ActivityMapRankData : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_ActivityMapRankData;
        public byte m_type;
        public List<ActivityMapRankData> m_data;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ActivityMapRankData msg = new GS2U_ActivityMapRankData();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ActivityMapRankData;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_data = MessageSerializer.ReadList_ActivityMapRankData(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming personal result: m_type, then a 16-bit unsigned m_ranking, then a 32-bit unsigned
    /// m_damage. Swapping the two numbers on either side would misread both, because their widths
    /// differ.
    /// </summary>
    public class GS2U_MyRankingAndDamage : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_MyRankingAndDamage;
        public byte m_type;
        public ushort m_ranking;
        public uint m_damage;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MyRankingAndDamage msg = new GS2U_MyRankingAndDamage();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MyRankingAndDamage;
        }
        /// <summary>
        /// Reads in the fixed order byte, UInt16, UInt32.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_ranking = MessageSerializer.Read_UInt16(reader);
            m_damage = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming kill count: m_type followed by a 16-bit unsigned count.
    /// </summary>
    public class GS2U_MyKillNumber : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_MyKillNumber;
        public byte m_type;
        public ushort m_killNumber;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MyKillNumber msg = new GS2U_MyKillNumber();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MyKillNumber;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_killNumber = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// One take entry in a red envelope's history. m_takeName is declared first, but the wire sends
    /// m_takeRoleID before it, and the two 32-bit values after it.
    /// </summary>
    public class takeHistory : SerializeAble
    {
        public string m_takeName = string.Empty;
        public ulong m_takeRoleID;
        public uint m_takeTime;
        public uint m_takeMoney;
        /// <summary>
        /// Writes role ID, name, time and money. Deserialize must keep this exact order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_takeRoleID);
            MessageSerializer.Write_String(writer, m_takeName);
            MessageSerializer.Write_UInt32(writer, m_takeTime);
            MessageSerializer.Write_UInt32(writer, m_takeMoney);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_takeRoleID = MessageSerializer.Read_UInt64(reader);
            m_takeName = MessageSerializer.Read_String(reader);
            m_takeTime = MessageSerializer.Read_UInt32(reader);
            m_takeMoney = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Summary of one red envelope, with sixteen values on the wire. Here m_creatorRace and
    /// m_creatorSex travel through the byte helpers as unsigned values, whereas RankInfo and
    /// GS2U_SendPropList carry race and sex as sbyte. A value read in one message therefore cannot
    /// simply be copied into the other without a conversion.
    /// </summary>
    public class redEnvelopeBaseInfo : SerializeAble
    {
        public ulong m_redUID;
        public ulong m_creatorRoleID;
        public ulong m_targetUID;
        public string m_luckContent = string.Empty;
        public string m_creatorName = string.Empty;
        public uint m_creatorLevel;
        public byte m_type;
        public byte m_targetType;
        public uint m_creatorCareer;
        public byte m_creatorRace;
        public byte m_creatorSex;
        public int m_creatorHead;
        public uint m_allMoney;
        public uint m_allNumber;
        public uint m_takenMoney;
        public uint m_takenNumber;
        /// <summary>
        /// Writes three 64-bit IDs, then the two strings, then the creator and type fields. It ends
        /// with m_allMoney, m_allNumber, m_takenMoney and m_takenNumber in that order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_redUID);
            MessageSerializer.Write_UInt64(writer, m_creatorRoleID);
            MessageSerializer.Write_UInt64(writer, m_targetUID);
            MessageSerializer.Write_String(writer, m_luckContent);
            MessageSerializer.Write_String(writer, m_creatorName);
            MessageSerializer.Write_UInt32(writer, m_creatorLevel);
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_targetType);
            MessageSerializer.Write_UInt32(writer, m_creatorCareer);
            MessageSerializer.Write_Byte(writer, m_creatorRace);
            MessageSerializer.Write_Byte(writer, m_creatorSex);
            MessageSerializer.Write_Int32(writer, m_creatorHead);
            MessageSerializer.Write_UInt32(writer, m_allMoney);
            MessageSerializer.Write_UInt32(writer, m_allNumber);
            MessageSerializer.Write_UInt32(writer, m_takenMoney);
            MessageSerializer.Write_UInt32(writer, m_takenNumber);
            return (int)(writer.BaseStream.Position - _pos);
        }
        /// <summary>
        /// Reads exactly the order of Serialize. The four trailing counters keep money before
        /// number in both pairs.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_redUID = MessageSerializer.Read_UInt64(reader);
            m_creatorRoleID = MessageSerializer.Read_UInt64(reader);
            m_targetUID = MessageSerializer.Read_UInt64(reader);
            m_luckContent = MessageSerializer.Read_String(reader);
            m_creatorName = MessageSerializer.Read_String(reader);
            m_creatorLevel = MessageSerializer.Read_UInt32(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_targetType = MessageSerializer.Read_Byte(reader);
            m_creatorCareer = MessageSerializer.Read_UInt32(reader);
            m_creatorRace = MessageSerializer.Read_Byte(reader);
            m_creatorSex = MessageSerializer.Read_Byte(reader);
            m_creatorHead = MessageSerializer.Read_Int32(reader);
            m_allMoney = MessageSerializer.Read_UInt32(reader);
            m_allNumber = MessageSerializer.Read_UInt32(reader);
            m_takenMoney = MessageSerializer.Read_UInt32(reader);
            m_takenNumber = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Full red-envelope view: the base summary written inline, followed by its list of takeHistory
    /// entries. Both MessageSerializer helpers must agree with the records' own layouts.
    /// </summary>
    public class redEnvelopeInfo : SerializeAble
    {
        public redEnvelopeBaseInfo m_baseInfo;
        public List<takeHistory> m_takenList;
        /// <summary>
        /// The base info goes first and the take list second. Deserialize reads them back in the
        /// same sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_redEnvelopeBaseInfo(writer, m_baseInfo);
            MessageSerializer.WriteList_takeHistory(writer, m_takenList);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_baseInfo = MessageSerializer.Read_redEnvelopeBaseInfo(reader);
            m_takenList = MessageSerializer.ReadList_takeHistory(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// One history line for a red envelope. m_moneyNumber is a signed 32-bit value, unlike the
    /// unsigned money fields of redEnvelopeBaseInfo and takeHistory.
    /// </summary>
    public class redEnvelopeHistory : SerializeAble
    {
        public ulong m_redUID;
        public ulong m_creatorRoleID;
        public string m_creatorName = string.Empty;
        public uint m_createTime;
        public byte m_targetType;
        public int m_moneyNumber;
        /// <summary>
        /// The order is redUID, creator ID, creator name, create time, target type, then
        /// m_moneyNumber.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_redUID);
            MessageSerializer.Write_UInt64(writer, m_creatorRoleID);
            MessageSerializer.Write_String(writer, m_creatorName);
            MessageSerializer.Write_UInt32(writer, m_createTime);
            MessageSerializer.Write_Byte(writer, m_targetType);
            MessageSerializer.Write_Int32(writer, m_moneyNumber);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_redUID = MessageSerializer.Read_UInt64(reader);
            m_creatorRoleID = MessageSerializer.Read_UInt64(reader);
            m_creatorName = MessageSerializer.Read_String(reader);
            m_createTime = MessageSerializer.Read_UInt32(reader);
            m_targetType = MessageSerializer.Read_Byte(reader);
            m_moneyNumber = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing request to create a red envelope. The body order is m_type, m_targetType,
    /// m_targetUID, m_allNumber, m_allMoney, then m_luckContent.
    /// </summary>
    public class U2GS_SendRedEnvelope : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_SendRedEnvelope;
        public byte m_type;
        public byte m_targetType;
        public ulong m_targetUID;
        public uint m_allNumber;
        public uint m_allMoney;
        public string m_luckContent = string.Empty;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SendRedEnvelope;
        }
        /// <summary>
        /// m_allNumber is written before m_allMoney here, while redEnvelopeBaseInfo sends money
        /// before number. Matching these two layouts by position alone would swap the values.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_targetType);
            MessageSerializer.Write_UInt64(writer, m_targetUID);
            MessageSerializer.Write_UInt32(writer, m_allNumber);
            MessageSerializer.Write_UInt32(writer, m_allMoney);
            MessageSerializer.Write_String(writer, m_luckContent);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing request naming one envelope by its 64-bit m_redUID. That ID is the entire body.
    /// </summary>
    public class U2GS_RobRedEnvelope : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RobRedEnvelope;
        public ulong m_redUID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RobRedEnvelope;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_redUID);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming reply: a 32-bit m_robAmount, followed by the full redEnvelopeInfo with its nested
    /// base info and take list.
    /// </summary>
    public class GS2U_RobRedEnvelopeAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RobRedEnvelopeAck;
        public uint m_robAmount;
        public redEnvelopeInfo m_red;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RobRedEnvelopeAck msg = new GS2U_RobRedEnvelopeAck();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RobRedEnvelopeAck;
        }
        /// <summary>
        /// m_robAmount is read first. m_red is then decoded by Read_redEnvelopeInfo, which reads a
        /// base record followed by a takeHistory list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_robAmount = MessageSerializer.Read_UInt32(reader);
            m_red = MessageSerializer.Read_redEnvelopeInfo(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing request for one envelope's details. Its body is only m_redUID, the same layout as
    /// U2GS_RobRedEnvelope under a different ID.
    /// </summary>
    public class U2GS_RedEnvelopeInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RedEnvelopeInfo;
        public ulong m_redUID;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RedEnvelopeInfo;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_redUID);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming envelope details. The whole body is one redEnvelopeInfo.
    /// </summary>
    public class GS2U_RedEnvelopeInfoAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RedEnvelopeInfoAck;
        public redEnvelopeInfo m_red;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RedEnvelopeInfoAck msg = new GS2U_RedEnvelopeInfoAck();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RedEnvelopeInfoAck;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_red = MessageSerializer.Read_redEnvelopeInfo(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing history request with no fields.
    /// </summary>
    public class U2GS_RedEnvelopeHistory : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RedEnvelopeHistory;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RedEnvelopeHistory;
        }
        /// <summary>
        /// Nothing is written, so the position is unchanged and the method returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming history: one list of redEnvelopeHistory entries and nothing else.
    /// </summary>
    public class GS2U_RedEnvelopeHistoryAck : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RedEnvelopeHistoryAck;
        public List<redEnvelopeHistory> m_historyList;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RedEnvelopeHistoryAck msg = new GS2U_RedEnvelopeHistoryAck();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RedEnvelopeHistoryAck;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_historyList = MessageSerializer.ReadList_redEnvelopeHistory(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing query carrying only the m_targetType byte.
    /// </summary>
    public class U2GS_RedEnvelopeQuery : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_RedEnvelopeQuery;
        public byte m_targetType;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RedEnvelopeQuery;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_targetType);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming query result: a list of base summaries only, without take histories.
    /// </summary>
    public class GS2U_RedEnvelopeQuery : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RedEnvelopeQuery;
        public List<redEnvelopeBaseInfo> m_redEnvelopeList;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RedEnvelopeQuery msg = new GS2U_RedEnvelopeQuery();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RedEnvelopeQuery;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_redEnvelopeList = MessageSerializer.ReadList_redEnvelopeBaseInfo(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing give-up request with an empty body. Like U2GS_RedEnvelopeHistory, its Serialize
    /// returns 0.
    /// </summary>
    public class U2GS_GiveUpRedEnvelope : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_U2GS_GiveUpRedEnvelope;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GiveUpRedEnvelope;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Riding item entry: 64-bit m_itemUID, then 32-bit m_number, then the one-byte m_state, in
    /// that wire order.
    /// </summary>
    public class RideItem : SerializeAble
    {
        public ulong m_itemUID;
        public uint m_number;
        public byte m_state;
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt32(writer, m_number);
            MessageSerializer.Write_Byte(writer, m_state);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_number = MessageSerializer.Read_UInt32(reader);
            m_state = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming riding-item sync. It has no U2GS_ or GS2U_ prefix, but it is decode-only, just like
    /// the GS2U_ classes.
    /// </summary>
    public class SyncRideItem : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_SyncRideItem;
        public List<RideItem> m_items;
        public static BaseMessage Create(BinaryReader s)
        {
            SyncRideItem msg = new SyncRideItem();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_SyncRideItem;
        }
        /// <summary>
        /// The body is one list decoded element by element with RideItem's layout.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_items = MessageSerializer.ReadList_RideItem(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing use request: the 64-bit m_itemUID followed by the m_useLimit byte.
    /// </summary>
    public class RequestUse : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_RequestUse;
        public ulong m_itemUID;
        public byte m_useLimit;
        public override MessageType GetId()
        {
            return MessageType.MSG_RequestUse;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_Byte(writer, m_useLimit);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing recycle request whose body is only m_itemUID.
    /// </summary>
    public class RequestRecycle : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_RequestRecycle;
        public ulong m_itemUID;
        public override MessageType GetId()
        {
            return MessageType.MSG_RequestRecycle;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing mount request whose body is only the 64-bit m_npcCode.
    /// </summary>
    public class RequestUpRide : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_RequestUpRide;
        public ulong m_npcCode;
        public override MessageType GetId()
        {
            return MessageType.MSG_RequestUpRide;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_npcCode);
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Outgoing dismount request with no body. Serialize writes nothing and returns 0.
    /// </summary>
    public class RequestDownRide : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_RequestDownRide;
        public override MessageType GetId()
        {
            return MessageType.MSG_RequestDownRide;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Riding seat record: a 64-bit role ID and a 32-bit seat ID, written and read in that order.
    /// </summary>
    public class RidePlayerInfo : SerializeAble
    {
        public ulong m_roleID;
        public uint m_seatID;
        public override int Serialize(BinaryWriter writer)
        {
            long _pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_UInt32(writer, m_seatID);
            return (int)(writer.BaseStream.Position - _pos);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_seatID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
    /// <summary>
    /// Incoming ride-state sync. It carries m_npcCode, then a RidePlayerInfo written inline, then
    /// the m_state byte.
    /// </summary>
    public class SyncPlayerInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_SyncPlayerInfo;
        public ulong m_npcCode;
        public RidePlayerInfo m_info;
        public byte m_state;
        public static BaseMessage Create(BinaryReader s)
        {
            SyncPlayerInfo msg = new SyncPlayerInfo();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_SyncPlayerInfo;
        }
        /// <summary>
        /// The nested record is decoded between the two plain fields. Its size must come out
        /// exactly right, or m_state is read from the wrong byte.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long _pos = reader.BaseStream.Position;
            m_npcCode = MessageSerializer.Read_UInt64(reader);
            m_info = MessageSerializer.Read_RidePlayerInfo(reader);
            m_state = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos);
        }
    }
}
