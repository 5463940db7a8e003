/*
 * Defines the trading and auction messages together with the price and deal-record entries nested
 * in replies. The request classes override only Serialize, which writes public fields in
 * declaration order. The reply classes pair a static Create factory with Deserialize, which reads
 * the same fields back in order. ReferenceItem and DealRecord read and write themselves and are
 * pulled into replies through MessageSerializer's list and single-item readers. Most requests end
 * with an m_opCode byte. GS2U_OpTradeResult carries m_tradeClass, m_orderID and m_opCode around a
 * result byte, which are the same identifying fields that the buy, refuse and delist requests
 * send.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// 请求物品参考价格
    public class U2GS_ReferenceItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReferenceItem;

        public byte m_tradeClass;
        public UInt32 m_itemID;
        /// <summary>
        /// Unsigned 16-bit, so values range from 0 to 65535.
        /// </summary>
        public UInt16 m_requestNumber;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReferenceItem;
        }

        override public int Serialize(BinaryWriter writer)
        {
            // Writes the trade class, item ID and request number in that order, with no trailing
            // op-code byte, unlike most requests in this file.
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_requestNumber);
            return (int)(writer.BaseStream.Position - position);
        }
    }


    /// <summary>
    /// One price entry: item ID, sell number, and two separate unsigned 32-bit amounts. Serialize
    /// and Deserialize keep this exact order.
    /// </summary>
    public class ReferenceItem : SerializeAble
    {
        public UInt32 m_itemID;
        public UInt16 m_sellNumber;
        public UInt32 m_gold;
        public UInt32 m_diamond;

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_sellNumber);
            MessageSerializer.Write_UInt32(writer, m_gold);
            MessageSerializer.Write_UInt32(writer, m_diamond);

            return (int)(writer.BaseStream.Position - position);
        }

        /// <summary>
        /// Mirrors Serialize field for field. The layout is fixed-width, so every entry occupies
        /// the same number of bytes regardless of its values.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_sellNumber = MessageSerializer.Read_UInt16(reader);
            m_gold = MessageSerializer.Read_UInt32(reader);
            m_diamond = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    public class GS2U_ReferenceItem : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReferenceItem;

        public byte m_tradeClass;
        public List<ReferenceItem> m_referenceItems;
        /// <summary>
        /// Kept apart from the list. Deserialize reads it after the list, so the stream holds the
        /// trade class, then the list, then one more entry.
        /// </summary>
        public ReferenceItem m_referenceItem;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReferenceItem ret = new GS2U_ReferenceItem();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReferenceItem;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_tradeClass = MessageSerializer.Read_Byte(reader);
            m_referenceItems = MessageSerializer.ReadList_ReferenceItem(reader);
            // This read must follow the list read. Moving it ahead would make it consume the start
            // of the list.
            m_referenceItem = MessageSerializer.Read_ReferenceItem(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// 请求市场成交记录
    public class U2GS_RequestDealRecord : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestDealRecord;

        /// <summary>
        /// sbyte, so values range from -128 to 127, unlike the unsigned byte that follows.
        /// </summary>
        public sbyte m_oneNumber;
        /// <summary>
        /// A byte page number stops at 255 here, whereas U2GS_NextResult and U2GS_ResultSort carry
        /// UInt32 page numbers.
        /// </summary>
        public byte m_pageNumber;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestDealRecord;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_SByte(writer, m_oneNumber);
            MessageSerializer.Write_Byte(writer, m_pageNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }


    public class DealRecord : SerializeAble
    {
        public UInt32 m_itemID;
        public byte m_sellType;
        public byte m_buyorsell;
        /// <summary>
        /// Carried as an unsigned 64-bit value and not interpreted anywhere in this code.
        /// </summary>
        public ulong m_dealTime;
        public UInt32 m_gold;
        public UInt32 m_diamond;
        public UInt32 m_tax;

        public override int Serialize(BinaryWriter writer)
        {
            // Seven fields in fixed order. Deserialize must keep the same order, because swapping
            // two same-width fields such as m_gold and m_diamond would silently exchange their
            // values.
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_Byte(writer, m_sellType);
            MessageSerializer.Write_Byte(writer, m_buyorsell);
            MessageSerializer.Write_UInt64(writer, m_dealTime);
            MessageSerializer.Write_UInt32(writer, m_gold);
            MessageSerializer.Write_UInt32(writer, m_diamond);
            MessageSerializer.Write_UInt32(writer, m_tax);

            return (int)(writer.BaseStream.Position - position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_sellType = MessageSerializer.Read_Byte(reader);
            m_buyorsell = MessageSerializer.Read_Byte(reader);
            m_dealTime = MessageSerializer.Read_UInt64(reader);
            m_gold = MessageSerializer.Read_UInt32(reader);
            m_diamond = MessageSerializer.Read_UInt32(reader);
            m_tax = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }


    public class GS2U_DealRecord : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DealRecord;

        public byte m_opCode;
        /// <summary>
        /// Read before the list as an independent value. Nothing here compares it with the number
        /// of entries in m_dealRecord.
        /// </summary>
        public UInt32 m_number;
        public List<DealRecord> m_dealRecord;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DealRecord ret = new GS2U_DealRecord();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_DealRecord;
        }

        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_opCode = MessageSerializer.Read_Byte(reader);
            m_number = MessageSerializer.Read_UInt32(reader);
            // Comes last in the body, after the op code and the count value.
            m_dealRecord = MessageSerializer.ReadList_DealRecord(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// 拍卖请求
    public class U2GS_QueryTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTrade;

        public byte m_tradeClass;
        public byte m_itemClass;
        /// <summary>
        /// Both lists sit in the middle of the body, between scalar fields. Their encoded lengths
        /// move the offset of every field after them, so the other side must parse them at exactly
        /// the same point.
        /// </summary>
        public List<SByte> m_itemTypeList;
        public sbyte m_itemSubType;
        public List<String> m_itemList;
        public Int16 m_career;
        /// <summary>
        /// The minimum and maximum levels are sbytes, limited to -128 to 127. Nothing here checks
        /// that the minimum does not exceed the maximum.
        /// </summary>
        public sbyte m_itemLvlMin;
        public sbyte m_itemLvlMax;
        public sbyte m_itemQuality;
        public sbyte m_oneNumber;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryTrade;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Eleven writes in declaration order. Changing the position of any field, especially
            // either list, changes the layout seen by the other side.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_itemClass);
            MessageSerializer.WriteList_SByte(writer, m_itemTypeList);
            MessageSerializer.Write_SByte(writer, m_itemSubType);
            MessageSerializer.WriteList_String(writer, m_itemList);
            MessageSerializer.Write_Int16(writer, m_career);
            MessageSerializer.Write_SByte(writer, m_itemLvlMin);
            MessageSerializer.Write_SByte(writer, m_itemLvlMax);
            MessageSerializer.Write_SByte(writer, m_itemQuality);
            MessageSerializer.Write_SByte(writer, m_oneNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖最新物品请求
    public class U2GS_QueryNewestTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryNewestTrade;

        public byte m_tradeClass;
        /// <summary>
        /// Both counts are narrow: the byte runs from 0 to 255 and the sbyte from -128 to 127.
        /// </summary>
        public byte m_getNumber;
        public sbyte m_oneNumber;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryNewestTrade;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_getNumber);
            MessageSerializer.Write_SByte(writer, m_oneNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 下一页请求
    public class U2GS_NextResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_NextResult;

        public UInt32 m_pageNumber;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_NextResult;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // The page number is written as a full 32-bit value before the op-code byte.
            MessageSerializer.Write_UInt32(writer, m_pageNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖结果页面排序请求
    public class U2GS_ResultSort : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResultSort;

        public byte m_sortIndex;
        public UInt32 m_pageNumber;
        public byte m_sortType;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResultSort;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Order is sort index, page number, sort type and op code. The 32-bit page number sits
            // between two single bytes.
            MessageSerializer.Write_Byte(writer, m_sortIndex);
            MessageSerializer.Write_UInt32(writer, m_pageNumber);
            MessageSerializer.Write_Byte(writer, m_sortType);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 自己的拍卖物品请求
    public class U2GS_QuerySelfTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QuerySelfTrade;

        public byte m_tradeClass;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuerySelfTrade;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Two bytes, with the trade class first and the op code second.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_opCode);
            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖购买请求
    public class U2GS_TradeBuy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TradeBuy;

        public byte m_tradeClass;
        public UInt64 m_orderID;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_TradeBuy;
        }

        /// <summary>
        /// Buy, refuse and delist requests share the same layout of trade class, order ID and op
        /// code, so only the message type tells them apart.
        /// </summary>
        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt64(writer, m_orderID);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖拒绝请求
    public class U2GS_TradeRefuse : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TradeRefuse;

        public byte m_tradeClass;
        public UInt64 m_orderID;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_TradeRefuse;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Identical sequence to U2GS_TradeBuy: one byte, a 64-bit order ID, then one byte.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt64(writer, m_orderID);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖上架
    public class U2GS_PutTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PutTrade;

        public byte m_tradeClass;
        public UInt64 m_itemUID;
        public UInt32 m_itemID;
        public UInt16 m_sellNumber;
        public byte m_sellTime;
        public UInt32 m_gold;
        public UInt32 m_diamond;
        /// <summary>
        /// Defaults to String.Empty, so a fresh instance writes an empty name rather than null.
        /// </summary>
        public String m_destRoleName = String.Empty;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_PutTrade;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Nine fields in fixed order. The destination name is the only variable-length field
            // and precedes the final op-code byte.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_sellNumber);
            MessageSerializer.Write_Byte(writer, m_sellTime);
            MessageSerializer.Write_UInt32(writer, m_gold);
            MessageSerializer.Write_UInt32(writer, m_diamond);
            MessageSerializer.Write_String(writer, m_destRoleName);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖下架
    public class U2GS_DownTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DownTrade;

        public byte m_tradeClass;
        public UInt64 m_orderID;
        public byte m_opCode;

        override public MessageType GetId()
        {
            return MessageType.MSG_U2GS_DownTrade;
        }

        override public int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;


            // Same three-field layout as the buy and refuse requests.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt64(writer, m_orderID);
            MessageSerializer.Write_Byte(writer, m_opCode);
            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// 拍卖操作结果  
    public class GS2U_OpTradeResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpTradeResult;

        public byte m_tradeClass;
        public UInt64 m_orderID;
        public byte m_result;
        public byte m_opCode;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OpTradeResult ret = new GS2U_OpTradeResult();
            ret.Deserialize(s);
            return ret;
        }

        override public MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpTradeResult;
        }

        /// <summary>
        /// Reads the trade class, order ID, result and op code in that order. The result is kept as
        /// a raw byte and is given no meaning here.
        /// </summary>
        override public int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;


            m_tradeClass = MessageSerializer.Read_Byte(reader);
            m_orderID = MessageSerializer.Read_UInt64(reader);
            m_result = MessageSerializer.Read_Byte(reader);
            m_opCode = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }
}
