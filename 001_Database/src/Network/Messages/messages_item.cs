/*
 * Defines the binary wire layouts for bag and equipment traffic: three SerializeAble records (a
 * plain item, an equipment property and an equipment item) and the message classes that carry
 * them. The U2GS requests override only Serialize. The GS2U notices and MoveGoods have a static
 * Create factory that builds an empty instance and fills it through Deserialize. Each method
 * writes or reads fields one by one through MessageSerializer helpers, with nested records and
 * lists going through helpers such as WriteList_EquipPropInfo and ReadList_NormalItemInfo. The
 * order of those calls therefore is the byte layout both peers must share, and each method returns
 * how many stream bytes it consumed.
 */
using System.IO;
using System.Collections.Generic;

//------------------------------------------------------------------------
namespace Network.Messages
{
    //-----------------------------------------------------------------
    public class NormalItemInfo : SerializeAble
    {
        /// <summary>
        /// Plain item record carried in the lists of GS2U_AddNormalItemToBag, GS2U_UpdateNormalItem
        /// and GS2U_InitItem; its six fields go on the wire in the same order they are declared.
        /// </summary>
        public uint   m_itemID = 0;
        /// <summary>
        /// Distinct from m_itemID: this 64-bit value is what the update messages below match
        /// entries on, and GS2U_DeleteGoods and MoveGoods refer to items by the same ulong UID
        /// type.
        /// </summary>
        public ulong  m_itemUID = 0;
        /// <summary>
        /// Sent as a ushort, so one record can carry a count of at most 65535.
        /// </summary>
        public ushort m_itemSum = 0;
        public bool   m_isBind = false;
        public bool   m_isLocked = false; // 是否上锁
        public uint   m_expiredTime = 0; // 过期时间

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // The start is captured so the method reports bytes written rather than an absolute
            // position; for example, starting at 40 and ending at 60 returns 20. Deserialize below
            // must read these fields in exactly this order.
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt16(writer, m_itemSum);
            MessageSerializer.Write_Boolean(writer, m_isBind);
            MessageSerializer.Write_Boolean(writer, m_isLocked);
            MessageSerializer.Write_UInt32(writer, m_expiredTime);
            // The long difference is narrowed to int and is relative to startPosition, not to the
            // stream's total length.
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            // Every field is assigned from the stream, so any value set before the call is
            // replaced. Reading out of step with Serialize would shift each later field onto the
            // wrong bytes.
            long startPosition = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_itemSum = MessageSerializer.Read_UInt16(reader);
            m_isBind = MessageSerializer.Read_Boolean(reader);
            m_isLocked = MessageSerializer.Read_Boolean(reader);
            m_expiredTime = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class EquipPropInfo : SerializeAble
    {
        /// <summary>
        /// One stat line of an equipment piece: stored in EquipItemInfo.m_equipProps and returned
        /// singly by GS2U_WashEquip.
        /// </summary>
        public byte   m_propType = 0; // 属性归类
        public byte   m_propKey = 0;
        public ushort m_propAffix = 0; // 词缀
        /// <summary>
        /// Encoded as a Boolean, so only the two value kinds named beside it can be expressed, and
        /// m_propValue is read under that choice.
        /// </summary>
        public bool   m_calcType = false; // 值类型0固定1百分比
        /// <summary>
        /// Single-precision float, so a fractional value such as 0.1 travels as the nearest float
        /// rather than exactly.
        /// </summary>
        public float  m_propValue = 0.0f;

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            // Type and key bytes come first, then the affix, flag and value; swapping any two
            // Write_ calls here without the same change in Deserialize shifts every field after
            // them.
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_propType);
            MessageSerializer.Write_Byte(writer, m_propKey);
            MessageSerializer.Write_UInt16(writer, m_propAffix);
            MessageSerializer.Write_Boolean(writer, m_calcType);
            MessageSerializer.Write_Single(writer, m_propValue);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // Mirrors Serialize call for call, so the byte count returned matches the one
            // Serialize reported for the same record.
            m_propType = MessageSerializer.Read_Byte(reader);
            m_propKey = MessageSerializer.Read_Byte(reader);
            m_propAffix = MessageSerializer.Read_UInt16(reader);
            m_calcType = MessageSerializer.Read_Boolean(reader);
            m_propValue = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class EquipItemInfo : SerializeAble
    {
        /// <summary>
        /// Equipment record: the same UID, bind, lock and expiry fields as NormalItemInfo but no
        /// count, plus a recast number, a quality byte and a nested property list. Carried by the
        /// equipment add, update and init messages.
        /// </summary>
        public uint m_itemID = 0;
        public ulong m_itemUID = 0;
        public ushort m_recastNum = 0;
        public byte m_quality = 0;
        public bool m_isBind = false;
        public bool m_isLocked = false; // 是否上锁
        public uint m_expiredTime = 0; // 过期时间
        /// <summary>
        /// No initializer, so it stays null until Deserialize fills it or a caller assigns it;
        /// Serialize hands it to WriteList_EquipPropInfo as is.
        /// </summary>
        public List<EquipPropInfo> m_equipProps;

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt16(writer, m_recastNum);
            // Quality sits between the recast count and the bind flag, whereas in NormalItemInfo
            // bind follows the count directly, so the two records cannot be read with each other's
            // reader.
            MessageSerializer.Write_Byte(writer, m_quality);
            MessageSerializer.Write_Boolean(writer, m_isBind);
            MessageSerializer.Write_Boolean(writer, m_isLocked);
            MessageSerializer.Write_UInt32(writer, m_expiredTime);
            // The property list goes last; its element encoding belongs to MessageSerializer, and
            // the count this method returns includes every nested EquipPropInfo byte.
            MessageSerializer.WriteList_EquipPropInfo(writer, m_equipProps);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_recastNum = MessageSerializer.Read_UInt16(reader);
            m_quality = MessageSerializer.Read_Byte(reader);
            m_isBind = MessageSerializer.Read_Boolean(reader);
            m_isLocked = MessageSerializer.Read_Boolean(reader);
            m_expiredTime = MessageSerializer.Read_UInt32(reader);
            // Replaces the list reference outright instead of appending to one that already
            // exists.
            m_equipProps = MessageSerializer.ReadList_EquipPropInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
	public class U2GS_WashEquip : BaseMessage
    {
        /// <summary>
        /// ID is a compile-time copy of the value GetId returns; the two must be changed together.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_WashEquip;

        /// <summary>
        /// Outgoing request: only Serialize is overridden and there is no Create factory.
        /// m_equipPos and m_index together pick the property line of the equipped piece, and the
        /// GS2U_WashEquip reply echoes both back.
        /// </summary>
        public ushort m_equipPos = 0; // 装备位置
        public ushort m_propID = 0;
        public float  m_propValue = 0;
        public ushort m_index = 0; // 洗炼属性的索引

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_WashEquip; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // Layout is position, property ID, float value, then index; the float sits between two
            // ushorts, so its offset depends on both preceding fields.
            MessageSerializer.Write_UInt16(writer, m_equipPos);
            MessageSerializer.Write_UInt16(writer, m_propID);
            MessageSerializer.Write_Single(writer, m_propValue);
            MessageSerializer.Write_UInt16(writer, m_index);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_WashEquip : BaseMessage
    {
        /// <summary>
        /// Reply to U2GS_WashEquip: the echoed position and index let the receiver locate the
        /// changed line, followed by the replacement EquipPropInfo.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_WashEquip;

        public ushort m_equipPos = 0;
        public ushort m_index = 0; // 洗炼属性的索引
        public EquipPropInfo m_propInfo;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s) { GS2U_WashEquip t = new GS2U_WashEquip(); t.Deserialize(s); return t; }
        /// <summary>
        /// Create, just above, builds a fresh instance, calls Deserialize and returns it typed as
        /// BaseMessage, dropping the byte count. The same factory shape recurs in every class here
        /// that has one.
        /// </summary>
        public override MessageType GetId() { return MessageType.MSG_GS2U_WashEquip; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_equipPos = MessageSerializer.Read_UInt16(reader);
            m_index = MessageSerializer.Read_UInt16(reader);
            // Read_EquipPropInfo reads one record rather than a list, so each reply carries
            // exactly one property line.
            m_propInfo = MessageSerializer.Read_EquipPropInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    // 服务器发送
    public class GS2U_AddNormalItemToBag : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddNormalItemToBag;

        public byte   m_type = 0; // 对应 enum PackType
        public ulong  m_code = 0; // 对应 enum GetGoodsCode
        public uint   m_addNum = 0; // 增加的次数或数量
        /// <summary>
        /// Read by ReadList_NormalItemInfo; m_addNum is a separate header field, so this code does
        /// not tie it to the list's length.
        /// </summary>
        public List<NormalItemInfo> m_items;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_AddNormalItemToBag t = new GS2U_AddNormalItemToBag(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_AddNormalItemToBag; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            // Wire order: type byte, 64-bit code, 32-bit addNum, then the item list.
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_addNum = MessageSerializer.Read_UInt32(reader);
            m_items = MessageSerializer.ReadList_NormalItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    // 服务器发送
    public class GS2U_AddEquipItemToBag : BaseMessage
    {
        /// <summary>
        /// Same header as GS2U_AddNormalItemToBag minus m_addNum: the list follows m_code directly,
        /// so the two bodies are not interchangeable.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_AddEquipItemToBag;

        public byte   m_type = 0; // 对应 enum PackType
        public ulong  m_code = 0; // 对应 enum GetGoodsCode
        public List<EquipItemInfo> m_items;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_AddEquipItemToBag t = new GS2U_AddEquipItemToBag(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_AddEquipItemToBag; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            // Each EquipItemInfo in the list brings its own nested property list, so the message
            // length grows with both levels.
            m_items = MessageSerializer.ReadList_EquipItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class MoveGoods : BaseMessage
    {
        /// <summary>
        /// The only class here that overrides Serialize and Deserialize and also has a Create
        /// factory, so one layout serves both the outgoing request and the incoming form.
        /// </summary>
        public const MessageType ID = MessageType.MSG_MoveGoods;

        public ulong  m_itemUID = 0; // 物品的唯一编号
        public byte   m_source = 0; // 原包裹 对应 enum PackType
        public byte   m_target = 0; // 目的包裹 对应 enum PackType

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ MoveGoods t = new MoveGoods(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_MoveGoods; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // UID first, then source pack, then target pack; Deserialize reads them back in that
            // order.
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_Byte(writer, m_source);
            MessageSerializer.Write_Byte(writer, m_target);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_source = MessageSerializer.Read_Byte(reader);
            m_target = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class U2GS_SortItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SortItem;

        /// <summary>
        /// The message body is this single value and nothing else.
        /// </summary>
        public byte m_type = 0; // 对应 enum PackType

        //-------------------------------------------------------------
        public override MessageType GetId() { return MessageType.MSG_U2GS_SortItem; }

        //-------------------------------------------------------------
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_UpdateNormalItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateNormalItem;

        public byte   m_type = 0; // 对应 enum PackType
        public List<NormalItemInfo> m_items; // 根据uid判断是添加还是更新

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_UpdateNormalItem t = new GS2U_UpdateNormalItem(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_UpdateNormalItem; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // Same body as GS2U_InitItem, a type byte then a NormalItemInfo list; only the message
            // ID distinguishes the two.
            m_items = MessageSerializer.ReadList_NormalItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_UpdateEquipItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateEquipItem;

        public byte   m_type = 0; // 对应 enum PackType
        public byte   m_operate = 0; // 发生的操作类型0更新1添加
        public List<EquipItemInfo> m_items; // 根据uid判断是添加还是更新

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_UpdateEquipItem t = new GS2U_UpdateEquipItem(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_UpdateEquipItem; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // m_operate is read between the type byte and the list; GS2U_UpdateNormalItem has no
            // such byte, so the two update messages differ in layout.
            m_operate = MessageSerializer.Read_Byte(reader);
            m_items = MessageSerializer.ReadList_EquipItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_DeleteGoods : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeleteGoods;

        public byte   m_type = 0; // 对应 enum PackType
        /// <summary>
        /// Bare 64-bit UIDs of the same kind as NormalItemInfo.m_itemUID and
        /// EquipItemInfo.m_itemUID: only keys are sent, no item records.
        /// </summary>
        public List<ulong> m_goodsUIDs;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_DeleteGoods t = new GS2U_DeleteGoods(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_DeleteGoods; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // Read by the generic ulong list helper, with no per-item record wrapper.
            m_goodsUIDs = MessageSerializer.ReadList_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_InitItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitItem;

        public byte   m_type = 0; // 对应 enum PackType
        public List<NormalItemInfo> m_items;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_InitItem t = new GS2U_InitItem(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_InitItem; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_items = MessageSerializer.ReadList_NormalItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    //-----------------------------------------------------------------
    public class GS2U_InitEquip : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitEquip;

        /// <summary>
        /// Same shape as GS2U_InitItem but with EquipItemInfo elements; it has no m_operate byte,
        /// unlike GS2U_UpdateEquipItem.
        /// </summary>
        public byte   m_type = 0; // 对应 enum PackType
        public List<EquipItemInfo> m_items;

        //-------------------------------------------------------------
        public static BaseMessage Create(BinaryReader s){ GS2U_InitEquip t = new GS2U_InitEquip(); t.Deserialize(s); return t;}
        public override MessageType GetId() { return MessageType.MSG_GS2U_InitEquip; }

        //-------------------------------------------------------------
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            // Each element is read as a full EquipItemInfo, including its nested property list.
            m_items = MessageSerializer.ReadList_EquipItemInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
