/*
 * Defines the fashion messages and the FashionInfo record they share. Outgoing requests only
 * Serialize, and incoming replies only Deserialize through a static Create factory. Each Serialize
 * and Deserialize returns how far it moved the stream from its starting Position. Field order in
 * each method is the layout, and it is not the same across similar messages: U2GS_OperateFashion
 * writes its ID before its flag, while U2GS_ActiveFashionSuit writes its flag first.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Record of a fashion ID and a time value, written and read in the same two-field order so the
    /// two methods mirror each other.
    /// </summary>
    public class FashionInfo : SerializeAble
    {
        public UInt32 m_fashionID;
        public UInt32 m_time;

        public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_fashionID);

            MessageSerializer.Write_UInt32(writer, m_time);



            return (int)(writer.BaseStream.Position - write_start_position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_fashionID = MessageSerializer.Read_UInt32(reader);

            m_time = MessageSerializer.Read_UInt32(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    /// <summary>
    /// Reply whose whole body is a list of FashionInfo records, read by the FashionInfo list reader
    /// into m_datas.
    /// </summary>
    public class GS2U_FashionList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FashionList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FashionList tmp = new GS2U_FashionList();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_FashionList; }

        public List<FashionInfo> m_datas;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_datas = MessageSerializer.ReadList_FashionInfo(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    /// <summary>
    /// Request carrying a fashion ID, a time and a type byte; Serialize writes them in that order,
    /// with the type last.
    /// </summary>
    public class U2GS_BuyFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_BuyFashion;

        public override MessageType GetId() { return MessageType.MSG_U2GS_BuyFashion; }

        public UInt32 m_fashionID;
        /// <summary>
        /// Written between the ID and the type, so its place in the layout is fixed by the
        /// Serialize call order, not by the field order of the class.
        /// </summary>
        public UInt32 m_time;
        //购买类型
        public byte m_type;

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.Write_Byte(writer, m_type);

            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    /// <summary>
    /// Request with a fashion ID followed by a Boolean flag.
    /// </summary>
    public class U2GS_OperateFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OperateFashion;

        public override MessageType GetId() { return MessageType.MSG_U2GS_OperateFashion; }

        public UInt32 m_fashionID;
        public Boolean m_flag;

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_Boolean(writer, m_flag);

            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    /// <summary>
    /// Reply of a fashion ID, a type byte and a UInt32 value.
    /// </summary>
    public class GS2U_FashionResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FashionResult;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FashionResult tmp = new GS2U_FashionResult();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_FashionResult; }

        public UInt32 m_fashionID;
        public byte m_type;
        public UInt32 m_value;

        /// <summary>
        /// Reads UInt32, then byte, then UInt32; the byte in the middle means the value read
        /// depends on the type having been read first.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_fashionID = MessageSerializer.Read_UInt32(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_UInt32(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    public class U2GS_IsDisplayFashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_IsDisplayFashion;

        public override MessageType GetId() { return MessageType.MSG_U2GS_IsDisplayFashion; }

        /// <summary>
        /// Signed byte, so it holds values from -128 to 127; it is written with Write_SByte rather
        /// than Write_Byte.
        /// </summary>
        public SByte m_flag;

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_SByte(writer, m_flag);

            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    /// <summary>
    /// Request with no fields; Serialize writes nothing and returns 0.
    /// </summary>
    public class U2GS_FashionRoomLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FashionRoomLevelUp;

        public override MessageType GetId() { return MessageType.MSG_U2GS_FashionRoomLevelUp; }

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;


            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    /// <summary>
    /// Reply carrying one UInt32 room level, filled through Create.
    /// </summary>
    public class GS2U_FashionRoomLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FashionRoomLevelUp;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FashionRoomLevelUp tmp = new GS2U_FashionRoomLevelUp();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_FashionRoomLevelUp; }

        public UInt32 m_roomLevel;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_roomLevel = MessageSerializer.Read_UInt32(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    /// <summary>
    /// Request whose Serialize writes the flag before the suit ID, the opposite of
    /// U2GS_OperateFashion's ID-then-flag order.
    /// </summary>
    public class U2GS_ActiveFashionSuit : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ActiveFashionSuit;

        public override MessageType GetId() { return MessageType.MSG_U2GS_ActiveFashionSuit; }

        public Boolean m_flag;
        public UInt32 m_fashionSuitID;

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Boolean(writer, m_flag);
            MessageSerializer.Write_UInt32(writer, m_fashionSuitID);

            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    /// <summary>
    /// Reply whose whole body is a list of active suit IDs, read with ReadList_UInt32.
    /// </summary>
    public class GS2U_ActiveFashionSuitList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ActiveFashionSuitList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ActiveFashionSuitList tmp = new GS2U_ActiveFashionSuitList();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_ActiveFashionSuitList; }

        public List<UInt32> m_activeFashionSuitList;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_activeFashionSuitList = MessageSerializer.ReadList_UInt32(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }   
}
