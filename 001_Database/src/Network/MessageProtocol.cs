/*
 * Client-server network messages are defined here as classes that each bind one MessageType,
 * through the ID constant and GetId, and move their public fields to and from binary streams with
 * MessageSerializer helpers, one call per field. U2GS and C2S classes only override Serialize,
 * GS2U classes only override Deserialize and add a static Create factory, and UpLoadingPhoto,
 * DelTag and DelImpression do both. Each Serialize or Deserialize returns the stream position
 * after minus the position before, which is the byte count it wrote or consumed.
 * washReturnItemInfo and AttackResultList are SerializeAble records read as list elements of
 * GS2U_GetEssenceNum and GS2U_AttackResult. The order of helper calls is the wire layout that both
 * ends must share.
 */
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using Network.Protocol;
namespace Network
{
    namespace Messages
    {
        /// <summary>
        /// One entry of GS2U_GetEssenceNum.m_itemList, read through ReadList_washReturnItemInfo;
        /// both fields are ushort, so an item ID or a count above 65535 cannot be represented in
        /// one entry.
        /// </summary>
        public class washReturnItemInfo : SerializeAble
        {   //返回重铸物品存储的数据结构
            public ushort m_itemID;      //道具ID
            public ushort m_itemNum;     //道具个数

            /// <summary>
            /// Returns the bytes written, taken from the base stream's position before and after
            /// the writes, so the stream must be seekable for Position to be read. If the stream
            /// stands at 40 before and 44 after the two writes, the result is 4.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                // m_itemID goes first and m_itemNum second; Deserialize reads them in this same
                // order, and swapping either side would put the count into the ID field.
                MessageSerializer.Write_UInt16(writer, m_itemID);
                MessageSerializer.Write_UInt16(writer, m_itemNum);
                return (int)(writer.BaseStream.Position - startPos);
            }
            /// <summary>
            /// Reads from wherever the reader currently stands, so the enclosing list reader must
            /// leave it at the start of this entry; the return value is the number of bytes
            /// consumed, found the same way as in Serialize.
            /// </summary>
            override public int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_itemID = MessageSerializer.Read_UInt16(reader);
                m_itemNum = MessageSerializer.Read_UInt16(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };
        /// <summary>
        /// Inbound message with no Serialize: Create builds it from a reader, and Deserialize fills
        /// two uint counts followed by the item list.
        /// </summary>
        public class GS2U_GetEssenceNum : BaseMessage
        {   //返回洗练石信息
            public const MessageType ID = MessageType.MSG_GS2U_GetEssenceNum;
            public uint m_purpleEssence;       // 紫晶石个数
            public uint m_goldenEssence;       // 金晶石个数
            /// <summary>
            /// Null on a fresh instance; Deserialize replaces it with whatever list
            /// ReadList_washReturnItemInfo returns.
            /// </summary>
            public List<washReturnItemInfo> m_itemList;
            /// <summary>
            /// Factory that constructs an empty message and fills it from the reader's current
            /// position; the byte count returned by Deserialize is dropped, so the caller receives
            /// only the message.
            /// </summary>
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_GetEssenceNum msg = new GS2U_GetEssenceNum();
                msg.Deserialize(s);
                return msg;
            }

            /// <summary>
            /// Returns the same MessageType as the ID constant, so the two must be changed
            /// together.
            /// </summary>
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_GetEssenceNum;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                // Both uint counts come before the list; reading the list earlier would take the
                // count bytes as list data and misalign everything after them.
                m_purpleEssence = MessageSerializer.Read_UInt32(reader);
                m_goldenEssence = MessageSerializer.Read_UInt32(reader);
                m_itemList = MessageSerializer.ReadList_washReturnItemInfo(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };
        //client->server 一键出售装备
        public class U2GS_SellAllEquip : BaseMessage
        {
            /// <summary>
            /// Request with no payload fields: Serialize writes nothing and returns 0, so this
            /// message is told apart from others by its MessageType alone.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_SellAllEquip;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_SellAllEquip;
            }
            public override int Serialize(BinaryWriter writer)
            {
                // With no writes between taking the start position and returning, the difference
                // computed below is 0.
                long startPos;
                startPos = writer.BaseStream.Position;
                return (int)(writer.BaseStream.Position - startPos);
            }
        };
        //client->server 锁定物品
        public class U2GS_LockGoods : BaseMessage
        {
            /// <summary>
            /// Request carrying one goods UID and one bag type; this class only writes, and
            /// GS2U_LockGoods reads back the same two fields plus a lock flag.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_LockGoods;
            public ulong m_goodsUID;
            public byte m_bagType;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_LockGoods;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                // UID before bag type; GS2U_LockGoods reads its first two fields in this same
                // order and types.
                MessageSerializer.Write_UInt64(writer, m_goodsUID);
                MessageSerializer.Write_Byte(writer, m_bagType);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };
        //server->client 锁定物品
        public class GS2U_LockGoods : BaseMessage
        {
            /// <summary>
            /// Reply read as goods UID, bag type, then m_isLocked; the first two fields match what
            /// U2GS_LockGoods writes, so a reply can be matched against the request that named the
            /// same goods and bag.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_LockGoods;
            public ulong m_goodsUID;
            public byte m_bagType;
            /// <summary>
            /// Lock state the reply reports for the goods UID and bag type read before it.
            /// </summary>
            public bool m_isLocked;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_LockGoods msg = new GS2U_LockGoods();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_LockGoods;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_goodsUID = MessageSerializer.Read_UInt64(reader);
                m_bagType = MessageSerializer.Read_Byte(reader);
                m_isLocked = MessageSerializer.Read_Boolean(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 上传头像
        public class UpLoadingPhoto : BaseMessage
        {
            /// <summary>
            /// Photo message that both writes and reads its fields, so Serialize and Deserialize
            /// must stay exact mirrors: a message written and then read back restores all five
            /// fields.
            /// </summary>
            public const MessageType ID = MessageType.MSG_UpLoadingPhoto;
            public byte m_type;
            public ulong m_roleID;
            /// <summary>
            /// m_sectionNum and m_sectionIndex are bytes, so each is limited to 0–255.
            /// </summary>
            public byte m_sectionNum;
            public byte m_sectionIndex;
            /// <summary>
            /// Null on a fresh instance; assign it before Serialize, and Deserialize replaces it
            /// with the list returned by ReadList_Byte.
            /// </summary>
            public List<byte> m_data;
            public static BaseMessage Create(BinaryReader s)
            {
                UpLoadingPhoto msg = new UpLoadingPhoto();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_UpLoadingPhoto;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_UInt64(writer, m_roleID);
                MessageSerializer.Write_Byte(writer, m_sectionNum);
                MessageSerializer.Write_Byte(writer, m_sectionIndex);
                // The byte list is written last, after the four single-value fields, matching the
                // read order in Deserialize.
                MessageSerializer.WriteList_Byte(writer, m_data);
                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                // Overwrites every field, m_data included, so reusing an instance for another
                // message discards the bytes it held before.
                m_type = MessageSerializer.Read_Byte(reader);
                m_roleID = MessageSerializer.Read_UInt64(reader);
                m_sectionNum = MessageSerializer.Read_Byte(reader);
                m_sectionIndex = MessageSerializer.Read_Byte(reader);
                m_data = MessageSerializer.ReadList_Byte(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //S->C 上传头像结果
        public class GS2U_UpLoadingPhotoResult : BaseMessage
        {
            /// <summary>
            /// Reply with a single Boolean; Deserialize reads only that field and returns the bytes
            /// it consumed.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_UpLoadingPhotoResult;
            public bool m_result;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_UpLoadingPhotoResult msg = new GS2U_UpLoadingPhotoResult();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_UpLoadingPhotoResult;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_result = MessageSerializer.Read_Boolean(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 添加标签
        public class U2GS_AddTag : BaseMessage
        {
            /// <summary>
            /// Request carrying one string; m_tag starts as string.Empty, so a message sent without
            /// setting it passes an empty string, not null, to Write_String.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_AddTag;
            public string m_tag = string.Empty;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AddTag;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_String(writer, m_tag);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //S->C 添加标签结果
        public class GS2U_AddTagResult : BaseMessage
        {
            /// <summary>
            /// Reply with one Boolean result, the only field Deserialize reads.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_AddTagResult;
            public bool m_result;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AddTagResult msg = new GS2U_AddTagResult();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AddTagResult;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_result = MessageSerializer.Read_Boolean(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 删除标签
        public class DelTag : BaseMessage
        {
            /// <summary>
            /// Tag removal carries a single byte index, so only positions 0–255 can be named; the
            /// class both writes and reads that one field.
            /// </summary>
            public const MessageType ID = MessageType.MSG_DelTag;
            public byte m_index;
            public static BaseMessage Create(BinaryReader s)
            {
                DelTag msg = new DelTag();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_DelTag;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_index);
                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_index = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 添加印象
        public class U2GS_AddImpression : BaseMessage
        {
            /// <summary>
            /// Request naming a role ID and an impression text; the ID is written before the
            /// string, and m_impression defaults to string.Empty rather than null.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_AddImpression;
            public ulong m_roleID;
            public string m_impression = string.Empty;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AddImpression;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_roleID);
                MessageSerializer.Write_String(writer, m_impression);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //S->C 添加印象结果
        public class GS2U_AddImpressionResult : BaseMessage
        {
            /// <summary>
            /// Reply holding a single Boolean, the only field Deserialize reads.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_AddImpressionResult;
            public bool m_result;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AddImpressionResult msg = new GS2U_AddImpressionResult();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AddImpressionResult;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_result = MessageSerializer.Read_Boolean(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 删除印象
        public class DelImpression : BaseMessage
        {
            /// <summary>
            /// Impression removal identifies its target by a ushort m_uid (0–65535), wider than the
            /// byte index used by DelTag; both Serialize and Deserialize handle that one field.
            /// </summary>
            public const MessageType ID = MessageType.MSG_DelImpression;
            public ushort m_uid;
            public static BaseMessage Create(BinaryReader s)
            {
                DelImpression msg = new DelImpression();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_DelImpression;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_uid);
                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_uid = MessageSerializer.Read_UInt16(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 赞
        public class U2GS_AddPraise : BaseMessage
        {
            /// <summary>
            /// Request carrying only the target role ID as a ulong.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_AddPraise;
            public ulong m_roleID;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AddPraise;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_roleID);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //S->C 赞结果
        public class GS2U_AddPraise : BaseMessage
        {
            /// <summary>
            /// Reply with no fields: Deserialize reads nothing and returns 0, so the arrival of
            /// this message type is the whole information it carries.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_AddPraise;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AddPraise msg = new GS2U_AddPraise();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AddPraise;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //S->C 被赞
        public class GS2U_GainPraise : BaseMessage
        {
            /// <summary>
            /// Notification with an empty body, handled like GS2U_AddPraise: nothing is read and
            /// the returned count is 0.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_GainPraise;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_GainPraise msg = new GS2U_GainPraise();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_GainPraise;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 举报
        public class U2GS_Report : BaseMessage
        {
            /// <summary>
            /// Request with the reported role ID as its only field.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_Report;
            public ulong m_roleID;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_Report;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_roleID);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //S->C 举报
        public class GS2U_Report : BaseMessage
        {
            /// <summary>
            /// Empty-bodied reply; Deserialize leaves the stream where it was and returns 0.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_Report;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_Report msg = new GS2U_Report();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_Report;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                return (int)(reader.BaseStream.Position - startPos);
            }
        };


        //S->C 被举报已达最大数量
        public class GS2U_Report_Max : BaseMessage
        {
            /// <summary>
            /// Also empty-bodied: the stream position does not move and Deserialize returns 0, so
            /// this type differs from GS2U_Report only by its MessageType.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_Report_Max;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_Report_Max msg = new GS2U_Report_Max();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_Report_Max;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //C->S 查看玩家拓展信息
        public class U2GS_PlayerExtenInfo : BaseMessage
        {
            /// <summary>
            /// Request writing a byte type followed by a string; m_info defaults to string.Empty,
            /// so an unset value is sent as an empty string.
            /// </summary>
            public const MessageType ID = MessageType.MSG_U2GS_PlayerExtenInfo;
            public byte m_type;
            public string m_info = string.Empty;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_PlayerExtenInfo;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_String(writer, m_info);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //S->C 对方拓展信息
        public class GS2U_PlayerExtenInfo : BaseMessage
        {
            /// <summary>
            /// Reply carrying only the type byte; unlike the request it has no string field.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_PlayerExtenInfo;
            public byte m_type;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_PlayerExtenInfo msg = new GS2U_PlayerExtenInfo();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_PlayerExtenInfo;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_type = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //S->C 通知客户端禁用头像
        public class GS2U_Forbidden_Load_Photo : BaseMessage
        {
            /// <summary>
            /// Notification whose whole body is one ulong, m_forbiddenTime.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_Forbidden_Load_Photo;
            public ulong m_forbiddenTime;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_Forbidden_Load_Photo msg = new GS2U_Forbidden_Load_Photo();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_Forbidden_Load_Photo;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_forbiddenTime = MessageSerializer.Read_UInt64(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //---------------------------- 技能系统

        public class C2S_PlayerUseSkill : BaseMessage
        {
            /// <summary>
            /// Skill request writing the user code, skill ID, serial and target codes, in that
            /// order.
            /// </summary>
            public const MessageType ID = MessageType.MSG_C2S_PlayerUseSkill;
            public ulong m_code;
            /// <summary>
            /// Declared ulong and written with Write_UInt64, whereas C2S_PlayerUseShiftSkill and
            /// the GS2U skill messages here declare m_skillId as uint; a value copied between them
            /// must fit the receiving type.
            /// </summary>
            public ulong m_skillId;
            /// <summary>
            /// GS2U_UseSkillToObject, GS2U_CarrierUseSkillToObject, GS2U_UseSkillToPos,
            /// GS2U_AttackResult, GS2U_AttackOffsetEffect and GS2U_BreakSkill also carry a uint
            /// m_serial field.
            /// </summary>
            public uint m_serial;
            /// <summary>
            /// Null on a fresh instance, so callers assign it before Serialize passes it to
            /// WriteList_UInt64.
            /// </summary>
            public List<ulong> m_targetCodeList;

            public override MessageType GetId()
            {
                return MessageType.MSG_C2S_PlayerUseSkill;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                // The user code leads the layout, in the same position where GS2U_UseSkillToObject
                // reads its ulong user code.
                MessageSerializer.Write_UInt64(writer, m_code);
                MessageSerializer.Write_UInt64(writer, m_skillId);
                MessageSerializer.Write_UInt32(writer, m_serial);
                MessageSerializer.WriteList_UInt64(writer, m_targetCodeList);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        //C->S 移型换位
        public class C2S_PlayerUseShiftSkill : BaseMessage
        {
            /// <summary>
            /// Variant of the skill request that appends a target position: the same four leading
            /// fields, with a uint skill ID, followed by two floats.
            /// </summary>
            public const MessageType ID = MessageType.MSG_C2S_PlayerUseShiftSkill;
            public ulong m_code;
            public uint m_skillId;
            public uint m_serial;
            public List<ulong> m_targetCodeList;
            public float m_x;
            public float m_y;

            public override MessageType GetId()
            {
                return MessageType.MSG_C2S_PlayerUseShiftSkill;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_code);
                MessageSerializer.Write_UInt32(writer, m_skillId);
                MessageSerializer.Write_UInt32(writer, m_serial);
                MessageSerializer.WriteList_UInt64(writer, m_targetCodeList);
                // Coordinates go after the variable-length target list, so a reader reaches them
                // only after consuming the whole list.
                MessageSerializer.Write_Single(writer, m_x);
                MessageSerializer.Write_Single(writer, m_y);
                return (int)(writer.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// Server notice of a skill aimed at objects: user code, skill ID, serial and target list,
        /// then a uint m_time read after the list.
        /// </summary>
        public class GS2U_UseSkillToObject : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_UseSkillToObject;
            public ulong m_userCode;
            public uint m_skillId;
            public uint m_serial;
            public List<ulong> m_targetCodeList;
            public uint m_time;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_UseSkillToObject msg = new GS2U_UseSkillToObject();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_UseSkillToObject;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
                // m_time is read last; moving it before the list would make the list read start
                // four fields into the wrong data.
                m_time = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// Same field list and read order as GS2U_UseSkillToObject; only the MessageType differs,
        /// so the two bodies share one layout.
        /// </summary>
        public class GS2U_CarrierUseSkillToObject : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_CarrierUseSkillToObject;
            public ulong m_userCode;
            public uint m_skillId;
            public uint m_serial;
            public List<ulong> m_targetCodeList;
            public uint m_time;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_CarrierUseSkillToObject msg = new GS2U_CarrierUseSkillToObject();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_CarrierUseSkillToObject;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
                m_time = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// Position-targeted skill notice whose layout (ulong code, uint skill ID, uint serial,
        /// ulong list, two floats) matches what C2S_PlayerUseShiftSkill writes, field for field.
        /// </summary>
        public class GS2U_UseSkillToPos : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_UseSkillToPos;
            public ulong m_userCode;
            public uint m_skillId;
            public uint m_serial;
            public List<ulong> m_targetCodeList;
            public float m_x;
            public float m_y;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_UseSkillToPos msg = new GS2U_UseSkillToPos();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_UseSkillToPos;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                m_targetCodeList = MessageSerializer.ReadList_UInt64(reader);
                m_x = MessageSerializer.Read_Single(reader);
                m_y = MessageSerializer.Read_Single(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// One typed value in GS2U_AttackResult.m_arList; despite the name each instance holds a
        /// single pair, a byte type and a uint value, written and read in that order.
        /// </summary>
        public class AttackResultList : SerializeAble
        {
            public byte m_type;
            public uint m_value;
            public override int Serialize(BinaryWriter writer)
            {
                long startPos;
                startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_UInt32(writer, m_value);
                return (int)(writer.BaseStream.Position - startPos);
            }
            override public int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_type = MessageSerializer.Read_Byte(reader);
                m_value = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// Result of one hit: attacker and target codes, skill ID and serial, then three lists
        /// interleaved with scalar fields; the class only reads, so it has Deserialize and no
        /// Serialize.
        /// </summary>
        public class GS2U_AttackResult : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_AttackResult;
            public ulong m_userCode;
            public ulong m_targetCode;
            public uint m_skillId;
            public uint m_serial;
            public List<uint> m_result;
            /// <summary>
            /// m_bhp_per and m_ahp_per are single bytes, limited to 0–255.
            /// </summary>
            public byte m_bhp_per;
            public byte m_ahp_per;
            /// <summary>
            /// Signed, unlike the other single numeric fields in this message, so a negative value
            /// can arrive here.
            /// </summary>
            public int m_diffHp;
            /// <summary>
            /// List of signed ints, kept apart from m_result, which holds unsigned values.
            /// </summary>
            public List<int> m_damageHp;
            public List<AttackResultList> m_arList;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AttackResult msg = new GS2U_AttackResult();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AttackResult;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_targetCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                // Three variable-length lists are read at different points; each read starts where
                // the previous one stopped, so reading any field out of order shifts every later
                // field, down to the final m_arList.
                m_result = MessageSerializer.ReadList_UInt32(reader);
                m_bhp_per = MessageSerializer.Read_Byte(reader);
                m_ahp_per = MessageSerializer.Read_Byte(reader);
                m_diffHp = MessageSerializer.Read_Int32(reader);
                m_damageHp = MessageSerializer.ReadList_Int32(reader);
                m_arList = MessageSerializer.ReadList_AttackResultList(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        //GS2U_AttackOffsetEffect 拉人离开
        public class GS2U_AttackOffsetEffect : BaseMessage
        {
            /// <summary>
            /// Notice with three actor codes (m_userCode, m_targetCode and a separate m_code) plus
            /// skill ID, serial and an x/y pair, with no list or string.
            /// </summary>
            public const MessageType ID = MessageType.MSG_GS2U_AttackOffsetEffect;
            public ulong m_userCode;
            public ulong m_targetCode;
            public uint m_skillId;
            public uint m_serial;
            public ulong m_code;
            public float m_x;
            public float m_y;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AttackOffsetEffect msg = new GS2U_AttackOffsetEffect();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AttackOffsetEffect;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_targetCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                // m_code sits between the serial and the coordinates, so it must be read after the
                // skill fields and before m_x.
                m_code = MessageSerializer.Read_UInt64(reader);
                m_x = MessageSerializer.Read_Single(reader);
                m_y = MessageSerializer.Read_Single(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

        /// <summary>
        /// Death notice read as dead actor, killer code, killer name, skill ID, monster ID and a
        /// server strings ID; GS2U_ForceDeadNow shares this exact layout.
        /// </summary>
        public class GS2U_Dead : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_Dead;
            public ulong m_deadActorCode;
            public ulong m_killerCode;
            /// <summary>
            /// string.Empty until Deserialize replaces it with the Read_String result.
            /// </summary>
            public string m_killerName = string.Empty;
            public uint m_skillID;
            public ushort m_monsterID;
            public uint m_serverstringsID;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_Dead msg = new GS2U_Dead();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_Dead;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_deadActorCode = MessageSerializer.Read_UInt64(reader);
                m_killerCode = MessageSerializer.Read_UInt64(reader);
                // The name string sits between the two codes and the numeric IDs, so every field
                // after it depends on Read_String consuming exactly the encoded string.
                m_killerName = MessageSerializer.Read_String(reader);
                m_skillID = MessageSerializer.Read_UInt32(reader);
                m_monsterID = MessageSerializer.Read_UInt16(reader);
                m_serverstringsID = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };  //死亡消息


        /// <summary>
        /// Fields and read order are identical to GS2U_Dead; only the MessageType tells the two
        /// apart.
        /// </summary>
        public class GS2U_ForceDeadNow : BaseMessage //! 强行让怪物当死亡处理
        {
            public const MessageType ID = MessageType.MSG_GS2U_ForceDeadNow;
            public ulong m_deadActorCode;
            public ulong m_killerCode;
            public string m_killerName = string.Empty;
            public uint m_skillID;
            public ushort m_monsterID;
            public uint m_serverstringsID;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_ForceDeadNow msg = new GS2U_ForceDeadNow();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_ForceDeadNow;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_deadActorCode = MessageSerializer.Read_UInt64(reader);
                m_killerCode = MessageSerializer.Read_UInt64(reader);
                m_killerName = MessageSerializer.Read_String(reader);
                m_skillID = MessageSerializer.Read_UInt32(reader);
                m_monsterID = MessageSerializer.Read_UInt16(reader);
                m_serverstringsID = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };  //死亡消息


        /// <summary>
        /// Death notice variant in which m_roleID takes the place of the dead actor code and no
        /// skill ID is carried, so the body reads as ulong, ulong, string, ushort, uint.
        /// </summary>
        public class GS2U_DeadToTeam : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_DeadToTeam;
            public ulong m_roleID;
            public ulong m_killerCode;
            public string m_killerName = string.Empty;
            public ushort m_monsterID;
            public uint m_serverstringsID;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_DeadToTeam msg = new GS2U_DeadToTeam();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_DeadToTeam;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_roleID = MessageSerializer.Read_UInt64(reader);
                m_killerCode = MessageSerializer.Read_UInt64(reader);
                // The killer name is again read between the codes and the numeric IDs, as in
                // GS2U_Dead.
                m_killerName = MessageSerializer.Read_String(reader);
                m_monsterID = MessageSerializer.Read_UInt16(reader);
                m_serverstringsID = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };  //死亡消息


        /// <summary>
        /// Notice holding user code, skill ID and serial, the same three leading fields as
        /// GS2U_UseSkillToObject, without targets or time.
        /// </summary>
        public class GS2U_BreakSkill : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_BreakSkill;
            public ulong m_userCode;
            public uint m_skillId;
            public uint m_serial;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_BreakSkill msg = new GS2U_BreakSkill();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_BreakSkill;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                m_serial = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };


        /// <summary>
        /// Triggered-skill notice read as user code, skill ID, then target code; unlike the other
        /// GS2U skill messages here it has no serial.
        /// </summary>
        public class GS2U_TriggerSkill : BaseMessage
        {
            public const MessageType ID = MessageType.MSG_GS2U_TriggerSkill;
            public ulong m_userCode;
            public uint m_skillId;
            public ulong m_targetCode;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_TriggerSkill msg = new GS2U_TriggerSkill();
                msg.Deserialize(s);
                return msg;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_TriggerSkill;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos;
                startPos = reader.BaseStream.Position;
                m_userCode = MessageSerializer.Read_UInt64(reader);
                m_skillId = MessageSerializer.Read_UInt32(reader);
                // The target code follows the uint skill ID here, whereas GS2U_AttackResult reads
                // its target code before the skill ID.
                m_targetCode = MessageSerializer.Read_UInt64(reader);
                return (int)(reader.BaseStream.Position - startPos);
            }
        };

    }
}
