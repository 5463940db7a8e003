/*
 * Defines the guild messages exchanged over the network as flat binary records, plus three record
 * types (GuildInfo, GuildMemberInfo, GuildApplyMemberInfo) that are carried inside some of them.
 * Classes named U2GS_ implement only Serialize, so this code builds and writes them but never
 * rebuilds them from bytes. Classes named GS2U_ implement only Deserialize and a static Create
 * factory, so they are only read from incoming data. Every Serialize and Deserialize walks its
 * fields in one fixed order through MessageSerializer and returns how far it moved the stream.
 * Fields are matched purely by position, so the order and the read or write call used for each
 * field form the contract with the other side.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// 公会名称改变消息
    public class GS2U_ChangeGuildName : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_ChangeGuildName;
            
        /// 新公会名称
        public string m_newGuildName = string.Empty;
       
        /// <summary>
        /// Factory for an incoming message: it builds an empty instance, fills it from the reader's
        /// current position and returns it as a BaseMessage. The byte count that Deserialize
        /// returns is dropped here, so a caller that needs the size must call Deserialize itself on
        /// its own instance.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ChangeGuildName msg = new GS2U_ChangeGuildName();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        /// <summary>
        /// Returns the same enum value as the ID constant, but as its own literal rather than by
        /// returning ID. If the message type is renamed, both must change together or ID and GetId
        /// will report different types.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeGuildName ;
        }
               
        /// <summary>
        /// Reads the single field and reports the bytes consumed. Any previous m_newGuildName is
        /// overwritten, so a reused instance keeps nothing from an earlier message.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            // Records the position before reading so the method can report this message's size.
            // BaseStream must support Position; .NET streams that do not support it throw
            // NotSupportedException on this call.
            long beginPos = reader.BaseStream.Position;
            // The whole body is one string, so the reported size is exactly what Read_String
            // consumed for it.
            m_newGuildName = MessageSerializer.Read_String(reader)	;
            
            // The size is the position difference: if the stream stood at 40 before and 58 after,
            // the method returns 18.
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 请求公会列表
    public class U2GS_GuildList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_GuildList;
            
        /// 请求的页码
        public uint m_requestPageNumber;

        /// <summary>
        /// Returns the same enum value as the ID constant; keep the two in step.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GuildList ;
        }
        
       /// <summary>
       /// Outgoing only. Nothing in this class reads these bytes back, so the layout written here
       /// must match what the receiving side expects.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           // The page number goes out as given. Nothing here checks it against the m_maxPage
           // reported by an earlier GS2U_GuildList.
           MessageSerializer.Write_UInt32(writer, m_requestPageNumber);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 公会基本信息
    public class GuildInfo : SerializeAble
    {
        /// 公会ID
        public ulong m_guildID;

        /// 公会名称
        public string m_guildName = string.Empty;

        /// 公会等级
        public byte m_guildLevel;

        /// 公会称号
        public byte m_denoter;

        /// 公会战力
        public uint m_fightForce;

        /// 公会人数
        public uint m_memberNumber;

        /// 公会人数上限
        public uint m_maxMemberNumber;

        /// 会长名
        public string m_leaderName = string.Empty;

        /// 会长角色ID
        public ulong m_leaderRoleID;

        /// 是否已申请
        public byte m_isRequest;

        /// <summary>
        /// Writes the ten fields in declaration order. Deserialize below reads them back in the
        /// same order with the same calls, and the two must stay mirrored because values are
        /// matched only by position. Adding, removing or reordering a field in one method but not
        /// the other shifts every later value.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {          
            long beginPos = writer.BaseStream.Position;            
             // The guild ID leads the record, so any reader of a GuildInfo meets it first.
             MessageSerializer.Write_UInt64(writer, m_guildID);
             // m_guildName starts as string.Empty, so a record whose name was never set still
             // writes a string instead of passing null to the serializer.
             MessageSerializer.Write_String(writer, m_guildName);
             MessageSerializer.Write_Byte(writer, m_guildLevel);
             MessageSerializer.Write_Byte(writer, m_denoter);
             MessageSerializer.Write_UInt32(writer, m_fightForce);
             MessageSerializer.Write_UInt32(writer, m_memberNumber);
             MessageSerializer.Write_UInt32(writer, m_maxMemberNumber);
             // m_leaderName also defaults to string.Empty for the same reason.
             MessageSerializer.Write_String(writer, m_leaderName);
             MessageSerializer.Write_UInt64(writer, m_leaderRoleID);
             // m_isRequest is a byte written raw, so any value from 0 to 255 goes out unchanged.
             MessageSerializer.Write_Byte(writer, m_isRequest);            
            // The count includes both strings, so the result varies with the name lengths and is
            // not a fixed record size.
            return (int)(writer.BaseStream.Position - beginPos);
        }
        /// <summary>
        /// Reading a GuildInfo consumes exactly the bytes its Serialize produced. When records sit
        /// back to back in a list, stopping early or reading an extra field here would misalign
        /// every record that follows.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;            
             // Every field is reassigned, so a reused instance keeps nothing from its previous
             // contents.
             m_guildID = MessageSerializer.Read_UInt64(reader);
             m_guildName = MessageSerializer.Read_String(reader);
             m_guildLevel = MessageSerializer.Read_Byte(reader);
             // Here m_denoter comes right after the level. GS2U_OpenGuildForm carries its own
             // denoter after the notice, so the two layouts are separate and cannot share parsing
             // code.
             m_denoter = MessageSerializer.Read_Byte(reader);
             m_fightForce = MessageSerializer.Read_UInt32(reader);
             m_memberNumber = MessageSerializer.Read_UInt32(reader);
             m_maxMemberNumber = MessageSerializer.Read_UInt32(reader);
             m_leaderName = MessageSerializer.Read_String(reader);
             m_leaderRoleID = MessageSerializer.Read_UInt64(reader);
             m_isRequest = MessageSerializer.Read_Byte(reader);            
            return (int)(reader.BaseStream.Position - beginPos);
        }
    }
}
namespace Network.Messages
{
    
    /// 同步公会列表数据
    public class GS2U_GuildList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_GuildList;
            
        /// 当前页码
        public uint m_nowPage;

        /// 最大页码
        public uint m_maxPage;

        /// 公会列表
        public List<GuildInfo> m_guildInfoList;
       
        /// <summary>
        /// Same factory pattern as the other GS2U messages: construct, fill from the reader, return
        /// as BaseMessage.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GuildList msg = new GS2U_GuildList();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildList ;
        }
               
        /// <summary>
        /// Layout is a paging header followed by a list of GuildInfo records.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // Both page numbers are stored as sent, with no check that m_nowPage does not exceed
            // m_maxPage.
            m_nowPage = MessageSerializer.Read_UInt32(reader)	;
            m_maxPage = MessageSerializer.Read_UInt32(reader)	;
            // The list is replaced with whatever ReadList_GuildInfo returns. The field has no
            // initializer, so code that reads m_guildInfoList on a freshly built instance, before
            // Deserialize has run, sees null.
            m_guildInfoList = MessageSerializer.ReadList_GuildInfo(reader);	
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 申请创建公会
    public class U2GS_CreateGuild : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_CreateGuild;
            
        /// 公会名称
        public string m_guildName = string.Empty;

        /// 公会称号ID
        public byte m_denoter;

        /// 公告
        public string m_guildNotice = string.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CreateGuild ;
        }
        
       /// <summary>
       /// Layout is the name, the denoter byte, then the notice. Both strings default to
       /// string.Empty, so leaving either unset still writes a string field.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_String(writer, m_guildName);
           // The denoter sits between the two strings, so on the wire the notice starts at an
           // offset that depends on the name's encoded length.
           MessageSerializer.Write_Byte(writer, m_denoter);
           MessageSerializer.Write_String(writer, m_guildNotice);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 公会操作回馈
    public class GS2U_GuildOpResult : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_GuildOpResult;
            
        /// 操作角色
        public ulong m_roleCode;

        /// 操作类型
        public byte m_opType;

        /// 操作结果
        public bool m_opResult = false;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GuildOpResult msg = new GS2U_GuildOpResult();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildOpResult ;
        }
               
        /// <summary>
        /// Values are stored raw. Matching m_opType against a particular guild action is left to
        /// whoever handles this message.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // m_roleCode comes first and tells the receiver which role the result concerns.
            m_roleCode = MessageSerializer.Read_UInt64(reader)	;
            m_opType = MessageSerializer.Read_Byte(reader)	;
            // m_opResult starts as false, but this always assigns it, so that default matters only
            // for an instance that was never filled from a stream.
            m_opResult = MessageSerializer.Read_Boolean(reader)	;
            
            // Returns the bytes spanned by all three reads.
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 解散公会
    public class U2GS_DeleteGuild : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_DeleteGuild;
            
        

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DeleteGuild ;
        }
        
       /// <summary>
       /// Carries no payload: nothing is written between the two position reads, so the method
       /// returns 0 and the message is told apart by its type alone.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
                  
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 打开公会界面
    public class U2GS_OpenGuildForm : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_OpenGuildForm;
            
        

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenGuildForm ;
        }
        
       /// <summary>
       /// Another request with an empty body; it returns 0 and relies on its type alone.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
                  
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 请求查看成员列表
    public class U2GS_RequestLookMemberList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_RequestLookMemberList;
            
        /// 请求的页码
        public uint m_requestPageNumber;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestLookMemberList ;
        }
        
       /// <summary>
       /// Same single-field layout as U2GS_GuildList, sent under a different message type.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           // The page number is sent unchecked, as in U2GS_GuildList.
           MessageSerializer.Write_UInt32(writer, m_requestPageNumber);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 公会成员显示数据
    public class GuildMemberInfo : SerializeAble
    {
        /// 角色ID
        public ulong m_roleID;

        /// 角色编号
        public ulong m_roleCode;

        /// 角色名
        public string m_roleName = string.Empty;

        /// 角色公会等级
        public byte m_roleGuildLevel;

        /// 角色活跃度
        public uint m_liveness;

        /// 战力
        public uint m_combatNum;

        /// 离线时间 单位秒
        public ulong m_offlineTime;

        /// VIP等级
        public byte m_vipLevel;

        /// 角色等级
        public ushort m_playerLevel;

        /// 角色职业
        public uint m_career;

        /// 角色种族
        public byte m_race;

        /// 角色性别 0为女性 1为男性
        public byte m_sex;

        /// 角色头像
        public int m_head;

        /// <summary>
        /// Writes thirteen fields in a fixed order. The call used for each field, for example
        /// UInt16 for m_playerLevel and Int32 for m_head, must match Deserialize, because reading
        /// any field with a different call misaligns all later ones.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {          
            long beginPos = writer.BaseStream.Position;            
             MessageSerializer.Write_UInt64(writer, m_roleID);
             MessageSerializer.Write_UInt64(writer, m_roleCode);
             // m_roleName defaults to string.Empty, so an unset name still writes a string.
             MessageSerializer.Write_String(writer, m_roleName);
             MessageSerializer.Write_Byte(writer, m_roleGuildLevel);
             MessageSerializer.Write_UInt32(writer, m_liveness);
             MessageSerializer.Write_UInt32(writer, m_combatNum);
             MessageSerializer.Write_UInt64(writer, m_offlineTime);
             MessageSerializer.Write_Byte(writer, m_vipLevel);
             // m_playerLevel is declared ushort and goes through Write_UInt16, unlike the
             // byte-sized VIP level just before it.
             MessageSerializer.Write_UInt16(writer, m_playerLevel);
             MessageSerializer.Write_UInt32(writer, m_career);
             MessageSerializer.Write_Byte(writer, m_race);
             MessageSerializer.Write_Byte(writer, m_sex);
             // m_head is the only signed integer in the record; it is declared int and passed to
             // Write_Int32, unlike the unsigned fields around it.
             MessageSerializer.Write_Int32(writer, m_head);            
            return (int)(writer.BaseStream.Position - beginPos);
        }
        /// <summary>
        /// Mirror of Serialize. Members in a list are read one after another, so a mismatch here
        /// corrupts every member after the first.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;            
             m_roleID = MessageSerializer.Read_UInt64(reader);
             m_roleCode = MessageSerializer.Read_UInt64(reader);
             m_roleName = MessageSerializer.Read_String(reader);
             m_roleGuildLevel = MessageSerializer.Read_Byte(reader);
             m_liveness = MessageSerializer.Read_UInt32(reader);
             m_combatNum = MessageSerializer.Read_UInt32(reader);
             // m_offlineTime is stored as the raw number sent; converting it for display is left
             // to the receiver.
             m_offlineTime = MessageSerializer.Read_UInt64(reader);
             m_vipLevel = MessageSerializer.Read_Byte(reader);
             m_playerLevel = MessageSerializer.Read_UInt16(reader);
             m_career = MessageSerializer.Read_UInt32(reader);
             m_race = MessageSerializer.Read_Byte(reader);
             m_sex = MessageSerializer.Read_Byte(reader);
             // m_head is read with Read_Int32 to match the signed write.
             m_head = MessageSerializer.Read_Int32(reader);            
            return (int)(reader.BaseStream.Position - beginPos);
        }
    }
}
namespace Network.Messages
{
    
    /// 返回公会成员列表
    public class GS2U_RequestLookMemberList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_RequestLookMemberList;
            
        /// 当前页码
        public uint m_nowPage;

        /// 最大页码
        public uint m_maxPage;

        /// 成员列表
        public List<GuildMemberInfo> m_memberList;
       
        /// <summary>
        /// Builds the reply and fills it straight from the reader, as the other GS2U factories do.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RequestLookMemberList msg = new GS2U_RequestLookMemberList();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestLookMemberList ;
        }
               
        /// <summary>
        /// Same page, page, list shape as GS2U_GuildList, but the entries are GuildMemberInfo
        /// records.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_nowPage = MessageSerializer.Read_UInt32(reader)	;
            m_maxPage = MessageSerializer.Read_UInt32(reader)	;
            // m_memberList has no initializer and stays null until this runs; afterwards it holds
            // whatever ReadList_GuildMemberInfo returns.
            m_memberList = MessageSerializer.ReadList_GuildMemberInfo(reader);	
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{
    
    /// 打开公会界面
    public class GS2U_OpenGuildForm : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_OpenGuildForm;
            
        /// 公会ID
        public ulong m_guildID;

        /// 公会名称
        public string m_guildName = string.Empty;

        /// 公会等级
        public byte m_guildLevel;

        /// 公会战力
        public uint m_fightForce;

        /// 公会人数
        public uint m_memberNumber;

        /// 公会人数上限
        public uint m_maxMemberNumber;

        /// 公会建设资源
        public uint m_resource;

        /// 公会活跃度
        public uint m_liveness;

        /// 公会公告
        public string m_notice = string.Empty;

        /// 公会称号
        public byte m_denoter;

        /// 公会商店等级
        public byte m_shopLevel;

        /// 申请加入人数
        public uint m_requestJoinNum;

        /// 玩家公会贡献
        public uint m_selfContribute;

        /// 玩家公会等级
        public byte m_selfGuildLevel;

        /// 玩家可弹劾冷却时间
        public uint m_cd;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_OpenGuildForm msg = new GS2U_OpenGuildForm();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenGuildForm ;
        }
               
        /// <summary>
        /// Reads fifteen values in declaration order. Unlike GuildInfo, this layout has no leader
        /// fields and places m_denoter after the notice, so a GuildInfo reader cannot parse it.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64(reader)	;
            // m_guildName follows the ID directly, so everything after it sits at an offset that
            // depends on the name's length.
            m_guildName = MessageSerializer.Read_String(reader)	;
            m_guildLevel = MessageSerializer.Read_Byte(reader)	;
            m_fightForce = MessageSerializer.Read_UInt32(reader)	;
            m_memberNumber = MessageSerializer.Read_UInt32(reader)	;
            m_maxMemberNumber = MessageSerializer.Read_UInt32(reader)	;
            m_resource = MessageSerializer.Read_UInt32(reader)	;
            m_liveness = MessageSerializer.Read_UInt32(reader)	;
            // m_notice is a second string in the middle of the record, so the offsets of the
            // fields after it also depend on the notice's length.
            m_notice = MessageSerializer.Read_String(reader)	;
            m_denoter = MessageSerializer.Read_Byte(reader)	;
            // m_shopLevel is the value that a GS2U_ShopUpgrade reply carries on its own.
            m_shopLevel = MessageSerializer.Read_Byte(reader)	;
            m_requestJoinNum = MessageSerializer.Read_UInt32(reader)	;
            m_selfContribute = MessageSerializer.Read_UInt32(reader)	;
            m_selfGuildLevel = MessageSerializer.Read_Byte(reader)	;
            // m_cd is the last value. Its unit is not defined here, so it is passed on as the raw
            // number received.
            m_cd = MessageSerializer.Read_UInt32(reader)	;
            
            // The total covers both strings, so the result differs from guild to guild.
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{
    
    /// 刷新公会属性
    public class GS2U_RefreshGuildProp : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_RefreshGuildProp;
            
        /// 公会ID
        public ulong m_guildID;

        /// 公会建设资源
        public uint m_resource;

        /// 公会活跃度
        public uint m_liveness;

        /// 玩家公会贡献
        public uint m_selfContribute;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RefreshGuildProp msg = new GS2U_RefreshGuildProp();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RefreshGuildProp ;
        }
               
        /// <summary>
        /// Carries the guild ID and three counters whose names and relative order match fields of
        /// GS2U_OpenGuildForm, without the strings or the other values that message has.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The guild ID comes first, so a receiver can check which guild these counters belong
            // to before applying them.
            m_guildID = MessageSerializer.Read_UInt64(reader)	;
            m_resource = MessageSerializer.Read_UInt32(reader)	;
            m_liveness = MessageSerializer.Read_UInt32(reader)	;
            // m_selfContribute is the last value read and ends the message.
            m_selfContribute = MessageSerializer.Read_UInt32(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 请求加入公会列表
    public class U2GS_RequestJoinGuildList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_RequestJoinGuildList;
            
        

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestJoinGuildList ;
        }
        
       /// <summary>
       /// Empty request body; returns 0.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
                  
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 申请加入公会玩家显示数据
    public class GuildApplyMemberInfo : SerializeAble
    {
        /// 角色ID
        public ulong m_roleID;

        /// 角色编号
        public ulong m_roleCode;

        /// 角色名
        public string m_roleName = string.Empty;

        /// 战力
        public uint m_combatNum;

        /// VIP等级
        public byte m_vipLevel;

        /// 角色等级
        public ushort m_playerLevel;

        /// 申请时间
        public ulong m_applyTime;

        /// 角色职业
        public uint m_career;

        /// 角色种族
        public byte m_race;

        /// 角色性别 0为女性 1为男性
        public byte m_sex;

        /// 角色头像
        public int m_head;

        /// <summary>
        /// Writes eleven fields. Compared with GuildMemberInfo it drops the guild level, liveness
        /// and offline time and puts m_applyTime after m_playerLevel, so the two records cannot be
        /// read with each other's method even though they share most field names.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {          
            long beginPos = writer.BaseStream.Position;            
             MessageSerializer.Write_UInt64(writer, m_roleID);
             MessageSerializer.Write_UInt64(writer, m_roleCode);
             MessageSerializer.Write_String(writer, m_roleName);
             MessageSerializer.Write_UInt32(writer, m_combatNum);
             MessageSerializer.Write_Byte(writer, m_vipLevel);
             MessageSerializer.Write_UInt16(writer, m_playerLevel);
             // m_applyTime is written as a raw ulong; this code does not define its unit.
             MessageSerializer.Write_UInt64(writer, m_applyTime);
             MessageSerializer.Write_UInt32(writer, m_career);
             MessageSerializer.Write_Byte(writer, m_race);
             MessageSerializer.Write_Byte(writer, m_sex);
             // m_head is written signed, as in GuildMemberInfo.
             MessageSerializer.Write_Int32(writer, m_head);
            return (int)(writer.BaseStream.Position - beginPos);
        }
        /// <summary>
        /// Reads the fields in exactly the order Serialize wrote them.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;            
             m_roleID = MessageSerializer.Read_UInt64(reader);
             m_roleCode = MessageSerializer.Read_UInt64(reader);
             m_roleName = MessageSerializer.Read_String(reader);
             m_combatNum = MessageSerializer.Read_UInt32(reader);
             m_vipLevel = MessageSerializer.Read_Byte(reader);
             m_playerLevel = MessageSerializer.Read_UInt16(reader);
             // m_applyTime is read between the player level and the career, mirroring its write.
             m_applyTime = MessageSerializer.Read_UInt64(reader);
             m_career = MessageSerializer.Read_UInt32(reader);
             m_race = MessageSerializer.Read_Byte(reader);
             m_sex = MessageSerializer.Read_Byte(reader);
             m_head = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }
    }
}
namespace Network.Messages
{
    
    /// 返回请求加入公会列表
    public class GS2U_RequestJoinGuildList : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_RequestJoinGuildList;
            
        /// 申请列表
        public List<GuildApplyMemberInfo> m_requestList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RequestJoinGuildList msg = new GS2U_RequestJoinGuildList();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestJoinGuildList ;
        }
               
        /// <summary>
        /// The body is only the list, with no paging header, unlike the guild and member lists.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // m_requestList is null until this runs and is then replaced by whatever
            // ReadList_GuildApplyMemberInfo returns.
            m_requestList = MessageSerializer.ReadList_GuildApplyMemberInfo(reader);	
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 招募
    public class U2GS_Recruit : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_Recruit;
            
        /// 被邀请玩家ID
        public ulong m_targetCode;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Recruit ;
        }
        
       /// <summary>
       /// Body is a single value identifying the player to recruit.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           // Only m_targetCode is sent; this request carries no guild ID of its own.
           MessageSerializer.Write_UInt64(writer, m_targetCode);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 通知被邀请人
    public class GS2U_Recruit : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_Recruit;
            
        /// 邀请人ID
        public ulong m_roleID;

        /// 邀请人名称
        public string m_roleName = string.Empty;

        /// 公会信息
        public GuildInfo m_guildInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Recruit msg = new GS2U_Recruit();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Recruit ;
        }
               
        /// <summary>
        /// The inviter's ID and name come first, then a full GuildInfo record read in place. The
        /// nested record's bytes count toward this method's return value, because the position
        /// difference spans that read too.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader)	;
            // m_roleName is a string, so where the GuildInfo begins depends on the name's length.
            m_roleName = MessageSerializer.Read_String(reader)	;
            // m_guildInfo is replaced by the object that Read_GuildInfo returns.
            m_guildInfo = MessageSerializer.Read_GuildInfo(reader);	
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 处理招募
    public class U2GS_AgreeRecruit : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_AgreeRecruit;
            
        /// 公会ID
        public ulong m_guildID;

        /// 玩家ID
        public ulong m_roleID;

        /// 同意
        public byte m_agree;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AgreeRecruit ;
        }
        
       /// <summary>
       /// Sends the guild ID and role ID back together with the answer, in that order.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);
           MessageSerializer.Write_UInt64(writer, m_roleID);
           // m_agree is a byte, so any value from 0 to 255 is sent as set.
           MessageSerializer.Write_Byte(writer, m_agree);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 申请加入公会
    public class U2GS_RequestJoinGuild : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_RequestJoinGuild;
            
        /// 公会ID
        public ulong m_guildID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestJoinGuild ;
        }
        
       /// <summary>
       /// Body is just the guild ID being applied to.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 公会处理申请
    public class U2GS_DealRequestJoin : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_DealRequestJoin;
            
        /// 所在公会ID
        public ulong m_guildID;

        /// 操作的玩家列表
        public List<ulong> m_roleIDs;

        /// 同意
        public byte m_agree;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DealRequestJoin ;
        }
        
       /// <summary>
       /// One answer byte applies to every role in m_roleIDs; the list is written between the guild
       /// ID and that byte.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);
           // m_roleIDs has no initializer, so it is null unless the caller assigns a list before
           // calling Serialize.
           MessageSerializer.WriteList_UInt64(writer, m_roleIDs);
           // The answer byte follows the list, so a reader must finish the list before it can
           // reach the answer.
           MessageSerializer.Write_Byte(writer, m_agree);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 退出公会
    public class U2GS_ExitGuild : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_ExitGuild;
            
        

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ExitGuild ;
        }
        
       /// <summary>
       /// Empty body: leaving a guild needs no data beyond the message type, so this returns 0.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
                  
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 踢出公会
    public class U2GS_KickGuild : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_KickGuild;
            
        /// 目标玩家ID
        public ulong m_targetRoleID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KickGuild ;
        }
        
       /// <summary>
       /// Body is only the ID of the member to remove.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_targetRoleID);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 传位
    public class U2GS_GivePower : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_GivePower;
            
        /// 目标玩家ID
        public ulong m_targetRoleID;

        /// 提升为新公会职位
        public byte m_guileLevel;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GivePower ;
        }
        
       /// <summary>
       /// Target ID then the new position as a byte. GS2U_GivePower uses the same two fields in the
       /// same order.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_targetRoleID);
           // m_guileLevel is sent as the raw byte given.
           MessageSerializer.Write_Byte(writer, m_guileLevel);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 传位返回
    public class GS2U_GivePower : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_GivePower;
            
        /// 目标玩家ID
        public ulong m_targetRoleID;

        /// 提升为新公会职位
        public byte m_guileLevel;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GivePower msg = new GS2U_GivePower();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GivePower ;
        }
               
        /// <summary>
        /// Reads the target ID and position byte in the order U2GS_GivePower writes them.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_targetRoleID = MessageSerializer.Read_UInt64(reader)	;
            m_guileLevel = MessageSerializer.Read_Byte(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 修改公告
    public class U2GS_ChangeNotice : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_ChangeNotice;
            
        /// 新公告
        public string m_guildNotice = string.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeNotice ;
        }
        
       /// <summary>
       /// Request and reply both carry only the notice string.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           // m_guildNotice defaults to string.Empty, so an unset notice is sent as an empty string
           // rather than null.
           MessageSerializer.Write_String(writer, m_guildNotice);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 返回公会公告
    public class GS2U_ChangeNotice : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_ChangeNotice;
            
        /// 新公告
        public string m_guildNotice = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ChangeNotice msg = new GS2U_ChangeNotice();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeNotice ;
        }
               
        /// <summary>
        /// Reads back the single notice string; any previous value is overwritten.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_guildNotice = MessageSerializer.Read_String(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 更改公会称号
    public class U2GS_ChangeDenoter : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_ChangeDenoter;
            
        /// 公会ID
        public ulong m_guildID;

        /// 称号ID
        public byte m_denoter;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeDenoter ;
        }
        
       /// <summary>
       /// Same two-field layout as GS2U_ChangeDenoter: the guild ID, then the denoter byte.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);
           MessageSerializer.Write_Byte(writer, m_denoter);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 返回更改公会称号
    public class GS2U_ChangeDenoter : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_ChangeDenoter;
            
        /// 公会ID
        public ulong m_guildID;

        /// 称号ID
        public byte m_denoter;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ChangeDenoter msg = new GS2U_ChangeDenoter();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeDenoter ;
        }
               
        /// <summary>
        /// Reads the guild ID and denoter byte in the order U2GS_ChangeDenoter writes them.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64(reader)	;
            m_denoter = MessageSerializer.Read_Byte(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 公会升级
    public class U2GS_Upgrade : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_Upgrade;
            
        /// 公会ID
        public ulong m_guildID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Upgrade ;
        }
        
       /// <summary>
       /// Body is just the guild ID.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 公会升级响应
    public class GS2U_Upgrade_Ack : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_Upgrade_Ack;
            
        /// 公会ID
        public ulong m_guildID;

        /// 升级到的等级
        public uint m_level;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Upgrade_Ack msg = new GS2U_Upgrade_Ack();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Upgrade_Ack ;
        }
               
        /// <summary>
        /// Reads the guild ID and the new level.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64(reader)	;
            // m_level is a uint here, while GuildInfo and GS2U_OpenGuildForm hold the guild level
            // as a byte, so a value above 255 fits in this field but not in those.
            m_level = MessageSerializer.Read_UInt32(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 公会商店升级
    public class U2GS_ShopUpgrade : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_ShopUpgrade;
            
        /// 公会ID
        public ulong m_guildID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ShopUpgrade ;
        }
        
       /// <summary>
       /// Body is just the guild ID, as in U2GS_Upgrade, under a different message type.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_guildID);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 公会商店升级响应
    public class GS2U_ShopUpgrade : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_ShopUpgrade;
            
        /// 公会ID
        public ulong m_guildID;

        /// 升级到等级
        public byte m_shopLevel;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ShopUpgrade msg = new GS2U_ShopUpgrade();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ShopUpgrade ;
        }
               
        /// <summary>
        /// Reads the guild ID and the new shop level.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64(reader)	;
            // The shop level is a byte, the same width as m_shopLevel in GS2U_OpenGuildForm.
            m_shopLevel = MessageSerializer.Read_Byte(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
namespace Network.Messages
{

    /// 更换公会长
    public class U2GS_ChangeLeader : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_ChangeLeader;
            
        /// 目标玩家ID
        public ulong m_targetRoleID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeLeader ;
        }
        
       /// <summary>
       /// Body is only the target role ID.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_UInt64(writer, m_targetRoleID);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 公会捐献
    public class U2GS_DonateMoney : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_DonateMoney;
            
        /// 货币类型(0为银两1为金砖)
        public byte m_moneyType;

        /// 捐献数量
        public uint m_moneyNumber;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DonateMoney ;
        }
        
       /// <summary>
       /// The currency type byte goes before the amount. Values outside the two types listed in the
       /// field comment are still written unchanged.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           // The type is written first, so a reader knows which currency the amount is in before
           // it reads the amount.
           MessageSerializer.Write_Byte(writer, m_moneyType);
           MessageSerializer.Write_UInt32(writer, m_moneyNumber);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{

    /// 请求公会捐献次数
    public class U2GS_RequestDonateTimes : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_U2GS_RequestDonateTimes;
            
        /// 货币类型(0为银两1为金砖)
        public byte m_moneyType;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestDonateTimes ;
        }
        
       /// <summary>
       /// Sends only the currency type whose count is wanted.
       /// </summary>
       public override int Serialize(System.IO.BinaryWriter writer)
       {
           long beginPos = writer.BaseStream.Position;
           MessageSerializer.Write_Byte(writer, m_moneyType);        
           return (int) (writer.BaseStream.Position - beginPos);
       }       
    }
}
namespace Network.Messages
{
    
    /// 返回公会捐献次数
    public class GS2U_ReturnDonateTimes : BaseMessage
    {
        /// <summary>
        /// 消息ID

        /// </summary>

        public const MessageType ID = MessageType.MSG_GS2U_ReturnDonateTimes;
            
        /// 货币类型(0为银两1为金砖)
        public byte m_moneyType;

        /// 今日捐献次数
        public ushort m_times;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ReturnDonateTimes msg = new GS2U_ReturnDonateTimes();
            msg.Deserialize(s);
            return (BaseMessage)msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReturnDonateTimes ;
        }
               
        /// <summary>
        /// The reply repeats m_moneyType, so a receiver can tell which currency the count belongs
        /// to.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            m_moneyType = MessageSerializer.Read_Byte(reader)	;
            // m_times is a ushort, so the count it holds ranges from 0 to 65535.
            m_times = MessageSerializer.Read_UInt16(reader)	;
            
            return (int)(reader.BaseStream.Position - beginPos);
        }
                
    }
}
