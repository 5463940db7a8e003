/*
 * Declares the binary messages and nested records that carry bag, recycle, equipment enhancement,
 * recast, refine, star-up and gem embedding data, each packed and unpacked field by field through
 * MessageSerializer helpers. The GS2U_ classes are only read: a static Create builds an empty
 * instance and fills it from a BinaryReader. The U2GS_ classes are only written through Serialize,
 * and OpenNewBagSlot is the one message here that both reads and writes. SerializeAble records are
 * nested inside messages through the Read_, ReadList_ and WriteList_ helpers. The order of the
 * field reads and writes in each method is the wire layout, so reordering them breaks decoding.
 */
using System.Collections.Generic;
using System.IO;

namespace Network
{
    namespace Messages
    {
        /// <summary>
        /// Pairs a one-byte slot with a NormalItemInfo. GS2U_InitRecycle reads a list of these as
        /// its first list. Serialize and Deserialize handle the fields in the same order, slot then
        /// item, so a record written here reads back the same.
        /// </summary>
        public class RecycleItem : SerializeAble
        {
            public byte m_slot;
            public NormalItemInfo m_item;
            public override int Serialize(BinaryWriter writer)
            {
                // The stream position is taken before any write so the return value is the byte
                // count this record added. For example, a start at 40 and an end at 47 returns 7.
                // Stream.Position throws NotSupportedException on streams that cannot seek, so the
                // writer's base stream must be able to report it.
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_slot);
                // The nested item is encoded by MessageSerializer right after the slot byte, and
                // its length depends on that helper, not on this class.
                MessageSerializer.Write_NormalItemInfo(writer, m_item);
                // The long difference is narrowed to int, which only loses value if one record
                // passes int.MaxValue bytes.
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                // Mirrors Serialize: it reads the slot and then the item from the reader's current
                // position and returns how many bytes were consumed. A caller can compare that
                // count against the length it expected for the record.
                long _size = reader.BaseStream.Position;
                m_slot = MessageSerializer.Read_Byte(reader);
                m_item = MessageSerializer.Read_NormalItemInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Has the same layout as RecycleItem, a slot byte first, but the payload after it is an
        /// EquipItemInfo. GS2U_InitRecycle keeps these records in a second list, separate from the
        /// item records.
        /// </summary>
        public class RecycleEquip : SerializeAble
        {
            public byte m_slot;
            public EquipItemInfo m_equip;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_slot);
                MessageSerializer.Write_EquipItemInfo(writer, m_equip);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_slot = MessageSerializer.Read_Byte(reader);
                m_equip = MessageSerializer.Read_EquipItemInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming recycle snapshot: one list of RecycleItem followed by one list of RecycleEquip.
        /// The class has no Serialize override, so it is only decoded here.
        /// </summary>
        public class GS2U_InitRecycle : BaseMessage
        {
            /// <summary>
            /// The new modifier hides the ID constant of BaseMessage. GetId returns the same
            /// MessageType value in a separate statement, so any change to one must be made to the
            /// other.
            /// </summary>
            public new const MessageType ID = MessageType.MSG_GS2U_InitRecycle;
            public List<RecycleItem> m_items;
            public List<RecycleEquip> m_equips;
            /// <summary>
            /// Factory with a BinaryReader-to-BaseMessage shape. The reader must already be at the
            /// first byte of this message's body, because Deserialize starts reading wherever the
            /// stream is. The byte count that Deserialize returns is dropped here.
            /// </summary>
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_InitRecycle msg = new GS2U_InitRecycle();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_InitRecycle;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                // The whole item list is consumed before the equip list starts. MessageSerializer
                // decides how each list marks its length, so the two reads must stay in this
                // order.
                m_items = MessageSerializer.ReadList_RecycleItem(reader);
                m_equips = MessageSerializer.ReadList_RecycleEquip(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Two bytes per slot entry, m_max and then m_used. Being bytes, each value is limited to 0
        /// to 255. The record has both directions, but in this file only GS2U_InitSlot reads it, as
        /// a list.
        /// </summary>
        public class BagSlot : SerializeAble
        {
            public byte m_max;
            public byte m_used;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_max);
                MessageSerializer.Write_Byte(writer, m_used);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_max = MessageSerializer.Read_Byte(reader);
                m_used = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose whole body is one list of BagSlot records.
        /// </summary>
        public class GS2U_InitSlot : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_InitSlot;
            public List<BagSlot> m_slots;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_InitSlot msg = new GS2U_InitSlot();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_InitSlot;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                // If the list's encoded length is zero, the result depends on ReadList_BagSlot,
                // and this method returns whatever byte count that read used.
                m_slots = MessageSerializer.ReadList_BagSlot(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request with a 64-bit item UID followed by a 16-bit use count. Because m_useNum
        /// is a ushort, counts above 65535 cannot be expressed.
        /// </summary>
        public class U2GS_UseItem : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_UseItem;
            public ulong m_itemUID;
            public ushort m_useNum;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_UseItem;
            }
            /// <summary>
            /// The UID is written before the count, so the body is the UID bytes followed by the
            /// count bytes, and the return value is their sum.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_itemUID);
                MessageSerializer.Write_UInt16(writer, m_useNum);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Carries a bag type byte and an open count byte in both directions. It is the only
        /// message here with Create, Serialize and Deserialize all present, and its class name and
        /// ID have no GS2U_ or U2GS_ prefix.
        /// </summary>
        public class OpenNewBagSlot : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_OpenNewBagSlot;
            public byte m_bagType;
            public byte m_openNum;
            public static BaseMessage Create(BinaryReader s)
            {
                OpenNewBagSlot msg = new OpenNewBagSlot();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_OpenNewBagSlot;
            }
            /// <summary>
            /// Writes m_bagType and then m_openNum. Deserialize below reads them in the same order,
            /// so an instance that is written and then read back gets the same two values and the
            /// same byte count.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_bagType);
                MessageSerializer.Write_Byte(writer, m_openNum);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_bagType = MessageSerializer.Read_Byte(reader);
                m_openNum = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Pairs a one-byte property key with a single-precision float value. The key is limited to
        /// 0 to 255, and the float carries about seven significant digits.
        /// </summary>
        public class EquipEnhancedProp : SerializeAble
        {
            public byte m_propKey;
            public float m_propValue;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_propKey);
                MessageSerializer.Write_Single(writer, m_propValue);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_propKey = MessageSerializer.Read_Byte(reader);
                m_propValue = MessageSerializer.Read_Single(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming enhancement result: an equip UID, a list of EquipEnhancedProp, and then a
        /// 32-bit price.
        /// </summary>
        public class GS2U_EquipEnhancedProp : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipEnhancedProp;
            public ulong m_equipUID;
            public List<EquipEnhancedProp> m_enProps;
            public uint m_price;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipEnhancedProp msg = new GS2U_EquipEnhancedProp();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipEnhancedProp;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipUID = MessageSerializer.Read_UInt64(reader);
                // The property list sits between the UID and the price, so the price can only be
                // read after every list entry has been consumed. A list read that stops short or
                // runs past the end shifts the price onto the wrong bytes.
                m_enProps = MessageSerializer.ReadList_EquipEnhancedProp(reader);
                m_price = MessageSerializer.Read_UInt32(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing enhancement request. The type byte goes first and the 64-bit equip UID second,
        /// which is the reverse of the UID-first order in GS2U_EquipEnhancedProp.
        /// </summary>
        public class U2GS_EquipEnhanced : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipEnhanced;
            public byte m_type;
            public ulong m_equipUID;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipEnhanced;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_UInt64(writer, m_equipUID);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Four fixed-width fields: a 16-bit position, a 32-bit property index, and two floats,
        /// m_propValue and then m_propValMax. The record is nested twice inside RecastPosInfo.
        /// </summary>
        public class RecastPropInfo : SerializeAble
        {
            public ushort m_pos;
            public uint m_propIndex;
            public float m_propValue;
            public float m_propValMax;
            public override int Serialize(BinaryWriter writer)
            {
                // The two floats are written in field order, value before max. Swapping the writes
                // would swap the two values as the reader sees them without any error, because
                // both are the same type.
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_pos);
                MessageSerializer.Write_UInt32(writer, m_propIndex);
                MessageSerializer.Write_Single(writer, m_propValue);
                MessageSerializer.Write_Single(writer, m_propValMax);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_pos = MessageSerializer.Read_UInt16(reader);
                m_propIndex = MessageSerializer.Read_UInt32(reader);
                m_propValue = MessageSerializer.Read_Single(reader);
                m_propValMax = MessageSerializer.Read_Single(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Per-equip recast state: a 16-bit equip position, a 32-bit recast value, and then two
        /// separate lists of RecastPropInfo.
        /// </summary>
        public class RecastPosInfo : SerializeAble
        {
            public ushort m_equipPos;
            public uint m_recastVal;
            public List<RecastPropInfo> m_recastInfo;
            public List<RecastPropInfo> m_recastInfo_ext;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_equipPos);
                MessageSerializer.Write_UInt32(writer, m_recastVal);
                // m_recastInfo is written in full before m_recastInfo_ext. The reader tells the
                // lists apart only by this order, so swapping them silently exchanges their
                // contents.
                MessageSerializer.WriteList_RecastPropInfo(writer, m_recastInfo);
                MessageSerializer.WriteList_RecastPropInfo(writer, m_recastInfo_ext);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipPos = MessageSerializer.Read_UInt16(reader);
                m_recastVal = MessageSerializer.Read_UInt32(reader);
                m_recastInfo = MessageSerializer.ReadList_RecastPropInfo(reader);
                m_recastInfo_ext = MessageSerializer.ReadList_RecastPropInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of RecastPosInfo. Each entry holds two further
        /// lists, so decoding nests three levels of lists.
        /// </summary>
        public class GS2U_EquipRecastInfoInit : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipRecastInfoInit;
            public List<RecastPosInfo> m_recastInfoList;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipRecastInfoInit msg = new GS2U_EquipRecastInfoInit();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipRecastInfoInit;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                // Each RecastPosInfo entry is read completely, including both of its inner lists,
                // before the next entry begins.
                m_recastInfoList = MessageSerializer.ReadList_RecastPosInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request whose body is only a 16-bit equip position.
        /// </summary>
        public class U2GS_EquipRecast : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipRecast;
            public ushort m_equipPos;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipRecast;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_equipPos);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request with two 16-bit values, the equip position first and then m_pos.
        /// </summary>
        public class U2GS_EquipRecastAdvance : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipRecastAdvance;
            public ushort m_equipPos;
            public ushort m_pos;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipRecastAdvance;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_equipPos);
                MessageSerializer.Write_UInt16(writer, m_pos);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming single-equip recast update: two 16-bit values, type and score, and then one
        /// whole RecastPosInfo.
        /// </summary>
        public class GS2U_EquipRecastInfo : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipRecastInfo;
            public ushort m_recastType;
            public ushort m_score;
            public RecastPosInfo m_recastInfo;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipRecastInfo msg = new GS2U_EquipRecastInfo();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipRecastInfo;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_recastType = MessageSerializer.Read_UInt16(reader);
                m_score = MessageSerializer.Read_UInt16(reader);
                // Read_RecastPosInfo decodes a single nested record in place, its two lists
                // included, so this message ends where that record's second list ends.
                m_recastInfo = MessageSerializer.Read_RecastPosInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Mixed widths: a type byte, a 16-bit bless value, and a level byte. The total is fixed,
        /// but moving the ushort would shift every byte after it.
        /// </summary>
        public class EquipRefineLevel : SerializeAble
        {
            public byte m_type;
            public ushort m_bless;
            public byte m_level;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_UInt16(writer, m_bless);
                MessageSerializer.Write_Byte(writer, m_level);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_type = MessageSerializer.Read_Byte(reader);
                m_bless = MessageSerializer.Read_UInt16(reader);
                m_level = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Two bytes, type and then level, with matching write and read order. None of the messages
        /// in this file embed this record.
        /// </summary>
        public class EquipStarLevel : SerializeAble
        {
            public byte m_type;
            public byte m_level;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_Byte(writer, m_level);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_type = MessageSerializer.Read_Byte(reader);
                m_level = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of EquipRefineLevel records.
        /// </summary>
        public class GS2U_EquipRefineLevel : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipRefineLevel;
            public List<EquipRefineLevel> m_equipRefines;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipRefineLevel msg = new GS2U_EquipRefineLevel();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipRefineLevel;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipRefines = MessageSerializer.ReadList_EquipRefineLevel(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing refine request with a type byte followed by a 16-bit id in m_goodluckCharmId.
        /// </summary>
        public class U2GS_EquipRefine : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipRefine;
            public byte m_type;
            public ushort m_goodluckCharmId;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipRefine;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_type);
                MessageSerializer.Write_UInt16(writer, m_goodluckCharmId);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request with no fields of its own.
        /// </summary>
        public class U2GS_EquipRefineOneKey : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipRefineOneKey;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipRefineOneKey;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                // Nothing is written between the two position reads, so the method always returns
                // 0.
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming refine result. A 64-bit m_code comes first. It is followed by type, bless and
        /// level in the same order and widths as EquipRefineLevel, but those are read field by
        /// field here, not as a nested record.
        /// </summary>
        public class GS2U_EquipRefineResult : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipRefineResult;
            public ulong m_code;
            public byte m_type;
            public ushort m_bless;
            public byte m_level;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipRefineResult msg = new GS2U_EquipRefineResult();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipRefineResult;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                // m_code is read before anything else, so every later field depends on those first
                // bytes being consumed in full.
                m_code = MessageSerializer.Read_UInt64(reader);
                m_type = MessageSerializer.Read_Byte(reader);
                m_bless = MessageSerializer.Read_UInt16(reader);
                m_level = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming one-key refine result: a 64-bit code, old and new level bytes, and then a list
        /// of bytes in m_typeList.
        /// </summary>
        public class GS2U_EquipRefineResultOneKey : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipRefineResultOneKey;
            public ulong m_code;
            public byte m_levelOld;
            public byte m_levelNew;
            public List<byte> m_typeList;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipRefineResultOneKey msg = new GS2U_EquipRefineResultOneKey();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipRefineResultOneKey;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_code = MessageSerializer.Read_UInt64(reader);
                m_levelOld = MessageSerializer.Read_Byte(reader);
                m_levelNew = MessageSerializer.Read_Byte(reader);
                // The byte list is last, so the message's length varies only with this list's
                // encoding.
                m_typeList = MessageSerializer.ReadList_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Star-up state for one position: three bytes, position, level and progress, and then a
        /// 16-bit bless value. It is read as a list element and also embedded alone in
        /// GS2U_EquipUpStarRes.
        /// </summary>
        public class EquipUpStarInfo : SerializeAble
        {
            public byte m_pos;
            public byte m_level;
            public byte m_prog;
            public ushort m_bless;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_pos);
                MessageSerializer.Write_Byte(writer, m_level);
                MessageSerializer.Write_Byte(writer, m_prog);
                MessageSerializer.Write_UInt16(writer, m_bless);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_pos = MessageSerializer.Read_Byte(reader);
                m_level = MessageSerializer.Read_Byte(reader);
                m_prog = MessageSerializer.Read_Byte(reader);
                m_bless = MessageSerializer.Read_UInt16(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of EquipUpStarInfo records.
        /// </summary>
        public class GS2U_EquipUpStarInfoList : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipUpStarInfoList;
            public List<EquipUpStarInfo> m_equipUpStars;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipUpStarInfoList msg = new GS2U_EquipUpStarInfoList();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipUpStarInfoList;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipUpStars = MessageSerializer.ReadList_EquipUpStarInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing star-up request with a position byte and then a type byte.
        /// </summary>
        public class U2GS_EquipUpStar : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipUpStar;
            public byte m_pos;
            public byte m_type;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipUpStar;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_Byte(writer, m_pos);
                MessageSerializer.Write_Byte(writer, m_type);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request with no fields. Serialize writes nothing and returns 0.
        /// </summary>
        public class U2GS_EquipUpStarOneKey : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_EquipUpStarOneKey;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_EquipUpStarOneKey;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// A 16-bit item id and a 16-bit count, read as list entries inside GS2U_EquipUpStarRes.
        /// Counts above 65535 cannot be carried.
        /// </summary>
        public class starCostItem : SerializeAble
        {
            public ushort m_itemID;
            public ushort m_itemNum;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_itemID);
                MessageSerializer.Write_UInt16(writer, m_itemNum);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_itemID = MessageSerializer.Read_UInt16(reader);
                m_itemNum = MessageSerializer.Read_UInt16(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming star-up result. It holds one nested EquipUpStarInfo, a type byte, a 16-bit
        /// index, a list of starCostItem, a 32-bit coin value, and finally the result byte m_res.
        /// </summary>
        public class GS2U_EquipUpStarRes : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipUpStarRes;
            public EquipUpStarInfo m_equipUpStarInfo;
            public byte m_type;
            public ushort m_index;
            public List<starCostItem> m_costList;
            public uint m_coin;
            public byte m_res;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipUpStarRes msg = new GS2U_EquipUpStarRes();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipUpStarRes;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                // The nested EquipUpStarInfo is read first, so the type byte can only follow once
                // all four of that record's fields have been consumed.
                m_equipUpStarInfo = MessageSerializer.Read_EquipUpStarInfo(reader);
                m_type = MessageSerializer.Read_Byte(reader);
                m_index = MessageSerializer.Read_UInt16(reader);
                // The cost list sits between fixed fields, so m_coin and m_res are only read
                // correctly if the whole list, with its own length encoding, has been consumed.
                m_costList = MessageSerializer.ReadList_starCostItem(reader);
                m_coin = MessageSerializer.Read_UInt32(reader);
                // m_res is the last byte read. If any earlier read has gone wrong, this is where
                // the value is most likely to be wrong, because every shift before it builds up
                // here.
                m_res = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

            /// <summary>
            /// What m_res tells: 0 the star went up; 1 the materials were not enough. No message
            /// or table here gives the numbers: success is 0, as the other results here.
            /// </summary>
            public enum RESULT
            {
                /// <summary>
                /// RESULT uses int as its underlying type, while m_res is a byte, so comparing them
                /// needs a cast such as (RESULT)m_res == RESULT.SUCCESS. A byte value that has no
                /// member here still casts without an error.
                /// </summary>
                SUCCESS = 0,
                CONSUMABLE_ENOUGH = 1,
            }

        }
        /// <summary>
        /// Outgoing request with no fields. Its Serialize writes no bytes and returns 0.
        /// </summary>
        public class U2GS_HonorLevel : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_HonorLevel;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_HonorLevel;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// A 64-bit gem id followed by a slot byte. It is read in GS2U_GemEmbedAdd,
        /// GS2U_GemEmbedInit and EquipGemInfo, and written in U2GS_GemEmbedOn, so both methods are
        /// in use and must keep the same order.
        /// </summary>
        public class GemEmbedInfo : SerializeAble
        {
            public ulong m_gemID;
            public byte m_slot;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_gemID);
                MessageSerializer.Write_Byte(writer, m_slot);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_gemID = MessageSerializer.Read_UInt64(reader);
                m_slot = MessageSerializer.Read_Byte(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Groups the gems of one equip position: a 16-bit position, then a list of GemEmbedInfo.
        /// </summary>
        public class EquipGemInfo : SerializeAble
        {
            public ushort m_equipPos;
            public List<GemEmbedInfo> m_gemList;
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_equipPos);
                // The gem list is written through WriteList_GemEmbedInfo, so each gem uses
                // GemEmbedInfo's own layout inside it.
                MessageSerializer.WriteList_GemEmbedInfo(writer, m_gemList);
                return (int)(writer.BaseStream.Position - _size);
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipPos = MessageSerializer.Read_UInt16(reader);
                m_gemList = MessageSerializer.ReadList_GemEmbedInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of EquipGemInfo, each with its own inner gem list.
        /// </summary>
        public class GS2U_EquipGemInfos : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipGemInfos;
            public List<EquipGemInfo> m_equipGemInfos;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipGemInfos msg = new GS2U_EquipGemInfos();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipGemInfos;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipGemInfos = MessageSerializer.ReadList_EquipGemInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming update carrying a single EquipGemInfo, read in place and not as a list.
        /// </summary>
        public class GS2U_EquipGemInfoUpdate : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_EquipGemInfoUpdate;
            public EquipGemInfo m_equipGemInfo;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_EquipGemInfoUpdate msg = new GS2U_EquipGemInfoUpdate();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_EquipGemInfoUpdate;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_equipGemInfo = MessageSerializer.Read_EquipGemInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing gem request: operation type and equip position as 16-bit values, a gem position
        /// byte, and a 64-bit m_params value.
        /// </summary>
        public class U2GS_GemOperate : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_GemOperate;
            public ushort m_opType;
            public ushort m_equipPos;
            public byte m_gemPos;
            public ulong m_params;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_GemOperate;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_opType);
                MessageSerializer.Write_UInt16(writer, m_equipPos);
                MessageSerializer.Write_Byte(writer, m_gemPos);
                // m_params is written last as a full 64-bit value, whatever the operation type.
                MessageSerializer.Write_UInt64(writer, m_params);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request whose body is a list of 64-bit gem UIDs.
        /// </summary>
        public class U2GS_GemEmbedOff : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_GemEmbedOff;
            public List<ulong> m_gemUIDs;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_GemEmbedOff;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.WriteList_UInt64(writer, m_gemUIDs);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Outgoing request whose body is a list of GemEmbedInfo records, each written as a gem id
        /// and then a slot byte.
        /// </summary>
        public class U2GS_GemEmbedOn : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_GemEmbedOn;
            public List<GemEmbedInfo> m_gemEmbedInfoList;
            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_GemEmbedOn;
            }
            public override int Serialize(BinaryWriter writer)
            {
                long _size = writer.BaseStream.Position;
                MessageSerializer.WriteList_GemEmbedInfo(writer, m_gemEmbedInfoList);
                return (int)(writer.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message carrying one GemEmbedInfo record.
        /// </summary>
        public class GS2U_GemEmbedAdd : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_GemEmbedAdd;
            public GemEmbedInfo m_gemEmbedInfo;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_GemEmbedAdd msg = new GS2U_GemEmbedAdd();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_GemEmbedAdd;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_gemEmbedInfo = MessageSerializer.Read_GemEmbedInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of 64-bit gem UIDs, the same layout that
        /// U2GS_GemEmbedOff writes.
        /// </summary>
        public class GS2U_GemEmbedDelete : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_GemEmbedDelete;
            public List<ulong> m_gemUIDs;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_GemEmbedDelete msg = new GS2U_GemEmbedDelete();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_GemEmbedDelete;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_gemUIDs = MessageSerializer.ReadList_UInt64(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
        /// <summary>
        /// Incoming message whose body is a list of GemEmbedInfo records, the same layout that
        /// U2GS_GemEmbedOn writes.
        /// </summary>
        public class GS2U_GemEmbedInit : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_GemEmbedInit;
            public List<GemEmbedInfo> m_gemEmbedInfos;
            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_GemEmbedInit msg = new GS2U_GemEmbedInit();
                msg.Deserialize(s);
                return msg;
            }
            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_GemEmbedInit;
            }
            public override int Deserialize(BinaryReader reader)
            {
                long _size = reader.BaseStream.Position;
                m_gemEmbedInfos = MessageSerializer.ReadList_GemEmbedInfo(reader);
                return (int)(reader.BaseStream.Position - _size);
            }

        }
    }
}
