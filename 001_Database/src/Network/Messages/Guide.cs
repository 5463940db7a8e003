/*
 * Defines fixed-layout binary messages for the guide, career change, world boss, money tree,
 * seven-day aim, thirty-day login gift, anchor and monster book features. U2GS request classes
 * override only Serialize. GS2U reply classes supply a static Create that builds an instance and
 * calls Deserialize on the given reader. Each Serialize or Deserialize notes the stream position,
 * writes or reads its fields through MessageSerializer in a fixed order, and returns how far the
 * stream moved. No field name is passed to the serializer, so sender and receiver match fields by
 * position alone and must agree on that order.
 */
namespace Network.Messages
{
    /// <summary>
    /// 新手引导
    /// </summary>
    public class U2GS_save_current_guide_id : BaseMessage
    {
        /// <summary>
        /// Public constant copy of the message type, so code can name the type without an instance;
        /// GetId returns the same value.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_save_current_guide_id;
       
        /// <summary>
        /// Guide step identifier sent to the server; as a ushort it can hold 0 to 65535.
        /// </summary>
        public ushort m_guideID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_save_current_guide_id;
        }

        /// <summary>
        /// Writes only m_guideID and returns how many bytes the stream advanced, measured from the
        /// position before the write.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // The start position is captured before any write, so the result counts only this
            // message's bytes even when the stream already holds earlier data; for example,
            // starting at 10 and ending at 12 gives 2.
            long _fieldCount_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_guideID);

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_ChangeCarrer : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeCarrer;
        /// <summary>
        /// Requested career value, written as a UInt32 by Serialize.
        /// </summary>
        public uint m_newCareer;
        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_newCareer);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Reply to a career change; its two fields are read as result then career, and this order must
    /// match the order in which the server writes them.
    /// </summary>
    public class GS2U_ChangeCarrer : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeCarrer;
		public bool m_result;
        public uint m_newCareer;
        /// <summary>
        /// Allocates the message and fills it from the reader, returning it as BaseMessage so it
        /// can be handled through the base type; the reader must sit at this message's first field,
        /// because Deserialize reads from the current position.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_ChangeCarrer();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        /// <summary>
        /// Reads m_result then m_newCareer and returns the bytes consumed, computed the same way as
        /// in the write methods.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_result = MessageSerializer.Read_Boolean(reader);
            m_newCareer = MessageSerializer.Read_UInt32(reader);
            
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }
    //世界BOSS
    public class GS2U_WorldBossBuyBuff : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_WorldBossBuyBuff;
        /// <summary>
        /// Single byte sent as the buff type, so only values 0 to 255 can be sent.
        /// </summary>
        public byte m_type;
        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);            
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    //摇钱树
    public class U2GS_MoneyTree : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_MoneyTree;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_MoneyTree;
        }

        /// <summary>
        /// The request has no payload, so the start and end positions are equal and Serialize
        /// returns 0.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;           
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Reply read as two UInt32 amounts followed by a UInt16 rate, in that order.
    /// </summary>
    public class GS2U_MoneyTreeAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MoneyTreeAck;
        public uint m_totalMoney;
        public uint m_boxMoney;
        public ushort m_rate;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_MoneyTreeAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MoneyTreeAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_totalMoney = MessageSerializer.Read_UInt32(reader);
            m_boxMoney = MessageSerializer.Read_UInt32(reader);
            m_rate = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Carries the same total and rate fields as GS2U_MoneyTreeAck but no box amount, so its layout
    /// is one UInt32 followed by one UInt16.
    /// </summary>
    public class GS2U_MoneyTreeBox : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MoneyTreeBox;
        public uint m_totalMoney;
        public ushort m_rate;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_MoneyTreeBox();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MoneyTreeBox;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_totalMoney = MessageSerializer.Read_UInt32(reader);
            m_rate = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    //七日目标
    public class SevenDayAimUpdate : SerializeAble
    {
        /// <summary>
        /// Condition type, written before its argument list.
        /// </summary>
        public int m_type;
        /// <summary>
        /// Variable-length argument list, read and written as a whole by the MessageSerializer
        /// Int64 list helpers.
        /// </summary>
        public System.Collections.Generic.List<long> m_args;

        /// <summary>
        /// This SerializeAble element implements both directions; it is the element type of
        /// m_conditions in GS2U_SevenDayAimState_Sync.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_type);
            MessageSerializer.WriteList_Int64(writer, m_args);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        /// <summary>
        /// Reads m_type then m_args, mirroring Serialize; changing the order in only one of the two
        /// methods breaks round-tripping.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Int32(reader);
            m_args = MessageSerializer.ReadList_Int64(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Carries one condition update with the same wire layout as SevenDayAimUpdate, an Int32
    /// followed by an Int64 list, read directly into its own fields.
    /// </summary>
    public class GS2U_SevenDayAimUpdate_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SevenDayAimUpdate_Sync;

        public int m_type;
        public System.Collections.Generic.List<long> m_args;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_SevenDayAimUpdate_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SevenDayAimUpdate_Sync;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Int32(reader);
            m_args = MessageSerializer.ReadList_Int64(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class GS2U_SevenDayAimState_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SevenDayAimState_Sync;

        /// <summary>
        /// Start time as a UInt32, read first.
        /// </summary>
        public uint m_timeBegin;
        /// <summary>
        /// Conditions decoded with ReadList_SevenDayAimUpdate; the element type is
        /// SevenDayAimUpdate above.
        /// </summary>
        public System.Collections.Generic.List<SevenDayAimUpdate> m_conditions;
        /// <summary>
        /// Ids that have already been rewarded, read last as a UInt16 list.
        /// </summary>
        public System.Collections.Generic.List<ushort> m_alreadyReward;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_SevenDayAimState_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SevenDayAimState_Sync;
        }

        /// <summary>
        /// The order is start time, condition list, then rewarded ids; each list read must consume
        /// exactly its own variable-length data before the next field can be read correctly.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_timeBegin = MessageSerializer.Read_UInt32(reader);
            m_conditions = MessageSerializer.ReadList_SevenDayAimUpdate(reader);
            m_alreadyReward = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_SevenDayAimReward_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SevenDayAimReward_Request;

        /// <summary>
        /// Requested reward id; GS2U_SevenDayAimReward_Ack carries an id of the same UInt16 type
        /// back.
        /// </summary>
        public ushort m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SevenDayAimReward_Request;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_id);

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Acknowledgment holding a single UInt16 id and nothing else.
    /// </summary>
    public class GS2U_SevenDayAimReward_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SevenDayAimReward_Ack;

        public ushort m_id;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_SevenDayAimReward_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SevenDayAimReward_Ack;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    //30天勤劳值
    public class GS2U_ThirtyDayLoginGiftState_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ThirtyDayLoginGiftState_Sync;

        public uint m_timeBegin;
        /// <summary>
        /// A single UInt16 here, not a list as in the seven-day state message.
        /// </summary>
        public ushort m_alreadyReward;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_ThirtyDayLoginGiftState_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ThirtyDayLoginGiftState_Sync;
        }

        /// <summary>
        /// Reads the start time and then the UInt16, so the body is one UInt32 followed by one
        /// UInt16.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;

            m_timeBegin = MessageSerializer.Read_UInt32(reader);
            m_alreadyReward = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Request carrying one UInt16 gift id.
    /// </summary>
    public class U2GS_ThirtyDayLoginGift_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ThirtyDayLoginGift_Request;

        public ushort m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ThirtyDayLoginGift_Request;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_id);

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Acknowledgment with the same one-field layout as the request above.
    /// </summary>
    public class GS2U_ThirtyDayLoginGift_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ThirtyDayLoginGift_Ack;

        public ushort m_id;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_ThirtyDayLoginGift_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ThirtyDayLoginGift_Ack;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    //主播工作室
    public class GS2U_SetUpAnchor : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SetUpAnchor;

        /// <summary>
        /// Anchor data arrives as an Int64 list; this class gives no meaning to individual
        /// positions.
        /// </summary>
        public System.Collections.Generic.List<long> m_args;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_SetUpAnchor();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SetUpAnchor;
        }

        /// <summary>
        /// The list is the only field, so the bytes consumed are exactly those read by
        /// ReadList_Int64.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;

            m_args = MessageSerializer.ReadList_Int64(reader);

            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// 怪物图鉴
    /// </summary>
    public class U2GS_MonsterBook_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_MonsterBook_Request;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_MonsterBook_Request;
        }

        /// <summary>
        /// Empty request; Serialize writes nothing and returns 0.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// One monster entry: id, kill count and three flags, serialized in that order in both
    /// directions.
    /// </summary>
    public class MonsterBook : SerializeAble
    {
        public ushort m_id;
        public uint m_kill;
        /// <summary>
        /// The three booleans follow the kill count; each is written and read separately through
        /// Write_Boolean and Read_Boolean.
        /// </summary>
        public bool m_isSnap;
        public bool m_isUnlock;
        public bool m_isReward;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_kill);
            MessageSerializer.Write_Boolean(writer, m_isSnap);
            MessageSerializer.Write_Boolean(writer, m_isUnlock);
            MessageSerializer.Write_Boolean(writer, m_isReward);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        /// <summary>
        /// Reads the fields in the same order that Serialize writes them; swapping any two flags in
        /// only one method would silently mix up their values.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt16(reader);
            m_kill = MessageSerializer.Read_UInt32(reader);
            m_isSnap = MessageSerializer.Read_Boolean(reader);
            m_isUnlock = MessageSerializer.Read_Boolean(reader);
            m_isReward = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Reply read as a UInt16 map id list followed by a MonsterBook list; the two lists are stored
    /// separately, and this class does not pair them by index.
    /// </summary>
    public class GS2U_MonsterBook_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MonsterBook_Ack;

        public System.Collections.Generic.List<ushort> m_listMapID;
        public System.Collections.Generic.List<MonsterBook> m_listMonster;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_MonsterBook_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MonsterBook_Ack;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;

            m_listMapID = MessageSerializer.ReadList_UInt16(reader);
            m_listMonster = MessageSerializer.ReadList_MonsterBook(reader);

            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_MonsterBookSnap_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_MonsterBookSnap_Request;

        public ushort m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_MonsterBookSnap_Request;
        }

        /// <summary>
        /// Sends the monster id as a single UInt16 and returns the bytes written.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_id);

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }
}
