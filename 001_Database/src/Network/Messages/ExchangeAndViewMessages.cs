/*
 * Defines the binary messages for gem embedding, equipment sharing, querying and resolving,
 * resource exchange, purchase limits, and viewing a role's info, fashion and pets. Each message
 * class reports a fixed MessageType through GetId. Classes that only send implement Serialize.
 * Classes that only receive implement Deserialize plus a static Create factory that builds an
 * empty instance and fills it from a reader. The SerializeAble helper types nest inside messages
 * and implement both directions, delegating every field to MessageSerializer's Write_, Read_ and
 * list helpers. Every Serialize or Deserialize moves its fields in declaration order and returns
 * the bytes moved as the stream position after minus the position before, so that field order is
 * the wire layout shared with the other end.
 */
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Outgoing request carrying an id, a count and a one-byte flag; it has only the write side, so
    /// there is no Create or Deserialize here.
    /// </summary>
    public class U2GS_GemEmbedMake : BaseMessage
    {
        /// <summary>
        /// GetId returns this value. Because it is a const, any code that references it gets the
        /// value copied in when that code is compiled.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_GemEmbedMake;
        public uint m_id;
        public uint m_count;
        public byte m_flag;

        /// <summary>
        /// Returns the class constant, so code holding only a BaseMessage reference can tell which
        /// message it has without a type check.
        /// </summary>
        public override MessageType GetId()
        {
            return ID;
        }
        /// <summary>
        /// Writes m_id, m_count, then m_flag, and the reading side must expect them in this same
        /// order. The result is a position difference: starting at 16 and ending at 25 returns 9.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Records the starting position so the returned size counts only this message's bytes,
            // not anything already written to the stream before it.
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_count);
            MessageSerializer.Write_Byte(writer, m_flag);
            // Subtracting positions needs a stream that reports Position; the long difference is
            // narrowed to int for the return value.
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Same id-first shape as U2GS_GemEmbedMake, but the quantity is split into two uint counts and
    /// there is no flag byte.
    /// </summary>
    public class U2GS_GemEmbedMakeOnce : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GemEmbedMakeOnce;
        public uint m_id;
        public uint m_bindCount;
        public uint m_unBindCount;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            // Writes the order m_id, m_bindCount, m_unBindCount; swapping the two counts would
            // silently swap their meaning on the other end.
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_bindCount);
            MessageSerializer.Write_UInt32(writer, m_unBindCount);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply whose whole body is one 64-bit UID; it has only the read side.
    /// </summary>
    public class GS2U_GemEmbedMakeResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GemEmbedMakeResult;
        public ulong m_gemUID;

        /// <summary>
        /// Factory that constructs an instance, fills it from the reader and discards Deserialize's
        /// byte count; the reader is left just past this message's fields.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GemEmbedMakeResult ret = new GS2U_GemEmbedMakeResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        /// <summary>
        /// Reads exactly one UInt64 from the current position and returns how far the reader
        /// advanced.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_gemUID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request whose entire payload is one list of 64-bit UIDs, encoded by
    /// WriteList_UInt64.
    /// </summary>
    public class U2GS_SharedEquip : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SharedEquip;
        /// <summary>
        /// Not initialized here, so a freshly constructed message holds null until the sender
        /// assigns a list.
        /// </summary>
        public List<ulong> m_equipUIDs;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            // The list's length encoding belongs to WriteList_UInt64; the returned size covers
            // whatever that helper writes, prefix included.
            MessageSerializer.WriteList_UInt64(writer, m_equipUIDs);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing query naming a role and one of its items by UID; m_roleID goes onto the wire first.
    /// </summary>
    public class U2GS_QueryEquipByUID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryEquipByUID;
        public ulong m_roleID;
        public ulong m_equipUID;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_UInt64(writer, m_equipUID);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply whose body is a single EquipItemInfo; that structure's layout is decided by
    /// MessageSerializer.Read_EquipItemInfo.
    /// </summary>
    public class GS2U_QueryEquipResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryEquipResult;
        public EquipItemInfo m_equipInfo;

        /// <summary>
        /// Create returns the base type, so callers cast to GS2U_QueryEquipResult to reach
        /// m_equipInfo.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_QueryEquipResult ret = new GS2U_QueryEquipResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_equipInfo = MessageSerializer.Read_EquipItemInfo(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Same shape as GS2U_QueryEquipResult but carries a NormalItemInfo, so the two replies differ
    /// only in their ID and in which read helper parses the body.
    /// </summary>
    public class GS2U_QueryItemResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryItemResult;
        public NormalItemInfo m_itemInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_QueryItemResult ret = new GS2U_QueryItemResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_itemInfo = MessageSerializer.Read_NormalItemInfo(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request with the same wire shape as U2GS_SharedEquip, one UInt64 list, so the two
    /// are told apart only by their MessageType.
    /// </summary>
    public class U2GS_EquipResolve : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EquipResolve;
        public List<ulong> m_equipUIDs;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.WriteList_UInt64(writer, m_equipUIDs);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request made of a uint id followed by two ushort values; m_itemCount therefore tops
    /// out at 65535 per request.
    /// </summary>
    public class U2GS_ResourceExchange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResourceExchange;
        public uint m_id;
        public ushort m_itemCount;
        public ushort m_opType;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            // Writes m_id first, then m_itemCount, then m_opType; reordering the two ushorts would
            // not change the size but would swap their meaning for the receiver.
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt16(writer, m_itemCount);
            MessageSerializer.Write_UInt16(writer, m_opType);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply reading a uint id and then a ushort count, the same leading pair that
    /// U2GS_ResourceExchange writes, without the op type.
    /// </summary>
    public class GS2U_ExchangeResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ExchangeResult;
        public uint m_id;
        public ushort m_itemCount;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ExchangeResult ret = new GS2U_ExchangeResult();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        /// <summary>
        /// Reads m_id before m_itemCount; the return value is the bytes consumed by those two
        /// reads.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_itemCount = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Element type of ExchangeResource.m_payItem. It has no message ID and is reached only through
    /// the PayItemOfExchange list helpers. m_item is a signed Int32, while the other ids in this
    /// file are unsigned.
    /// </summary>
    public class PayItemOfExchange : SerializeAble
    {
        public int m_item;
        public ushort m_number;

        /// <summary>
        /// Writes Int32 then UInt16, and Deserialize reads them back in the same order; a change to
        /// either method has to be made in both.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_item);
            MessageSerializer.Write_UInt16(writer, m_number);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_item = MessageSerializer.Read_Int32(reader);
            m_number = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// One exchange entry as carried in GS2U_ResourceExchangeList; fixed fields surround a
    /// variable-length list in the middle.
    /// </summary>
    public class ExchangeResource : SerializeAble
    {
        public uint m_id;
        public byte m_groupID;
        public uint m_itemID;
        public List<PayItemOfExchange> m_payItem;
        /// <summary>
        /// A byte, so any value here lies in 0 to 255.
        /// </summary>
        public byte m_playerLevel;
        public ushort m_limit;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_groupID);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            // The list sits between fixed fields, so m_playerLevel and m_limit come only after the
            // whole list. Each element is encoded by PayItemOfExchange.Serialize.
            MessageSerializer.WriteList_PayItemOfExchange(writer, m_payItem);
            MessageSerializer.Write_Byte(writer, m_playerLevel);
            MessageSerializer.Write_UInt16(writer, m_limit);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_groupID = MessageSerializer.Read_Byte(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            // Must stay between m_itemID and m_playerLevel; reading it out of order would misalign
            // every field that follows.
            m_payItem = MessageSerializer.ReadList_PayItemOfExchange(reader);
            m_playerLevel = MessageSerializer.Read_Byte(reader);
            m_limit = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming list of ExchangeResource entries, each decoded by ExchangeResource.Deserialize
    /// through ReadList_ExchangeResource.
    /// </summary>
    public class GS2U_ResourceExchangeList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResourceExchangeList;
        public List<ExchangeResource> m_resources;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ResourceExchangeList ret = new GS2U_ResourceExchangeList();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            // The returned size spans the whole list, nested pay items included, because the
            // position is taken before and after the single list read.
            m_resources = MessageSerializer.ReadList_ExchangeResource(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request with an empty body; only its MessageType carries meaning.
    /// </summary>
    public class U2GS_RequestExchangeResource : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestExchangeResource;

        public override MessageType GetId()
        {
            return ID;
        }
        /// <summary>
        /// Nothing is written, so the two positions match and the method always returns 0.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Another empty-body request, distinguished from U2GS_RequestExchangeResource only by its ID.
    /// </summary>
    public class U2GS_RequestExchangeResourceForeverLimitID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestExchangeResourceForeverLimitID;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            // Returns 0 for the same reason as U2GS_RequestExchangeResource: no field is written
            // between the two position readings.
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply holding only a list of ushort ids.
    /// </summary>
    public class GS2U_RequestExchangeResourceForeverLimitIDAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestExchangeResourceForeverLimitIDAck;
        public List<ushort> m_iDList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RequestExchangeResourceForeverLimitIDAck ret = new GS2U_RequestExchangeResourceForeverLimitIDAck();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            // Assigns whatever ReadList_UInt16 returns, replacing any list the instance held
            // before.
            m_iDList = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request whose only payload is the one-byte m_type.
    /// </summary>
    public class U2GS_RequesForeverLimitID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequesForeverLimitID;
        public byte m_type;
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply: a byte m_type followed by a ushort list.
    /// </summary>
    public class GS2U_RequestForeverLimitIDAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestForeverLimitIDAck;
        public byte m_type;
        public List<ushort> m_iDList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RequestForeverLimitIDAck ret = new GS2U_RequestForeverLimitIDAck();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            // The byte has to be read first because the list begins immediately after it on the
            // wire.
            m_type = MessageSerializer.Read_Byte(reader);
            m_iDList = MessageSerializer.ReadList_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request: a byte type, then a uint id.
    /// </summary>
    public class U2GS_RequesBuyID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequesBuyID;
        public byte m_type;
        public uint m_id;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_UInt32(writer, m_id);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply that begins with the same byte-then-uint layout U2GS_RequesBuyID writes,
    /// followed by a Boolean.
    /// </summary>
    public class GS2U_RequesBuyIDAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequesBuyIDAck;
        public byte m_type;
        public uint m_id;
        public bool m_succ;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RequesBuyIDAck ret = new GS2U_RequesBuyIDAck();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            // The Boolean is read last, after m_type and m_id, through Read_Boolean.
            m_succ = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Outgoing request naming a role by 64-bit ID, followed by a one-byte view type.
    /// </summary>
    public class U2GS_LookRPInfo_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LookRPInfo_Request;
        public ulong m_roleID;
        public byte m_view_type;

        public override MessageType GetId()
        {
            return ID;
        }
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_Byte(writer, m_view_type);
            return (int)(writer.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Pair of byte fields, written and read in the same order by the two methods below.
    /// </summary>
    public class LookWakeInfo : SerializeAble
    {
        public byte m_cardID;
        public byte m_level;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_cardID);
            MessageSerializer.Write_Byte(writer, m_level);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_cardID = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Gem entry: a ushort id followed by a byte slot.
    /// </summary>
    public class LookGemInfo : SerializeAble
    {
        public ushort m_gemID;
        public byte m_slot;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_gemID);
            MessageSerializer.Write_Byte(writer, m_slot);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_gemID = MessageSerializer.Read_UInt16(reader);
            m_slot = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Pair of bytes, id then level, mirrored in Serialize and Deserialize.
    /// </summary>
    public class LookPetEquipInfo : SerializeAble
    {
        public byte m_equipID;
        public byte m_equipLv;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_equipLv);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_equipID = MessageSerializer.Read_Byte(reader);
            m_equipLv = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Pet skill entry and element type of LookPetInfo.m_petSkill: a ushort id, then two bytes for
    /// level and type.
    /// </summary>
    public class LookPetSkill : SerializeAble
    {
        public ushort m_petSkillId;
        public byte m_petSkillLv;
        public byte m_petSkillType;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petSkillId);
            MessageSerializer.Write_Byte(writer, m_petSkillLv);
            MessageSerializer.Write_Byte(writer, m_petSkillType);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_petSkillId = MessageSerializer.Read_UInt16(reader);
            m_petSkillLv = MessageSerializer.Read_Byte(reader);
            m_petSkillType = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Composite pet record: fixed fields, then a string, then more fixed fields, then three lists,
    /// all written and read in one sequence.
    /// </summary>
    public class LookPetInfo : SerializeAble
    {
        public ushort m_petID;
        public byte m_petStar;
        /// <summary>
        /// Starts as string.Empty so a freshly built instance has a non-null name to hand to
        /// Write_String; Deserialize replaces it.
        /// </summary>
        public string m_petname = string.Empty;
        public uint m_petForce;
        public ushort m_petColNum;
        public byte m_petRaw;
        public List<LookPetSkill> m_petSkill;
        /// <summary>
        /// Holds LookPetEquipInfo entries, encoded by WriteList_LookPetEquipInfo and decoded by
        /// ReadList_LookPetEquipInfo.
        /// </summary>
        public List<LookPetEquipInfo> m_equalInfo;
        public List<float> m_petPropValues;

        /// <summary>
        /// Writes the order id, star, name, force, count and raw byte, then the skill list, the
        /// equip list and the float list. The string and lists vary in length, so nothing after
        /// m_petname has a fixed offset.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_petStar);
            MessageSerializer.Write_String(writer, m_petname);
            MessageSerializer.Write_UInt32(writer, m_petForce);
            MessageSerializer.Write_UInt16(writer, m_petColNum);
            MessageSerializer.Write_Byte(writer, m_petRaw);
            MessageSerializer.WriteList_LookPetSkill(writer, m_petSkill);
            MessageSerializer.WriteList_LookPetEquipInfo(writer, m_equalInfo);
            MessageSerializer.WriteList_Single(writer, m_petPropValues);
            return (int)(writer.BaseStream.Position - _position);
        }
        /// <summary>
        /// Mirrors Serialize field for field, so the two methods must change together; m_petname is
        /// overwritten with the decoded string.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_petStar = MessageSerializer.Read_Byte(reader);
            m_petname = MessageSerializer.Read_String(reader);
            m_petForce = MessageSerializer.Read_UInt32(reader);
            m_petColNum = MessageSerializer.Read_UInt16(reader);
            m_petRaw = MessageSerializer.Read_Byte(reader);
            m_petSkill = MessageSerializer.ReadList_LookPetSkill(reader);
            m_equalInfo = MessageSerializer.ReadList_LookPetEquipInfo(reader);
            m_petPropValues = MessageSerializer.ReadList_Single(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Weapon entry: a byte id followed by two ushort levels.
    /// </summary>
    public class LookGodWeaponInfo : SerializeAble
    {
        public byte m_weaponID;
        public ushort m_weaponLevel;
        public ushort m_skillLevel;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_weaponID);
            MessageSerializer.Write_UInt16(writer, m_weaponLevel);
            MessageSerializer.Write_UInt16(writer, m_skillLevel);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_weaponID = MessageSerializer.Read_Byte(reader);
            m_weaponLevel = MessageSerializer.Read_UInt16(reader);
            m_skillLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply describing a role: scalar fields and two strings followed by five lists; it
    /// has only the read side.
    /// </summary>
    public class GS2U_LookRPInfo_Result : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LookRPInfo_Result;
        public ulong m_roleID;
        public string m_roleName = string.Empty;
        public uint m_career;
        /// <summary>
        /// Race and sex are signed bytes read with Read_SByte, unlike the unsigned bytes used for
        /// m_level and m_equipHonorLevel.
        /// </summary>
        public sbyte m_race;
        public sbyte m_sex;
        public uint m_head;
        public byte m_level;
        public uint m_roleForce;
        public byte m_equipHonorLevel;
        public string m_guildName = string.Empty;
        public int m_playerKillValue;
        public int m_wingLevel;
        public List<float> m_propValues;
        public List<EquipItemInfo> m_equips;
        public List<uint> m_fashionList;
        public List<EquipRefineLevel> m_equipRefines;
        public List<EquipStarLevel> m_equipStar;

        /// <summary>
        /// Factory for the role-view reply; the object is fully populated only if the reader holds
        /// every field in the order Deserialize expects.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LookRPInfo_Result ret = new GS2U_LookRPInfo_Result();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        /// <summary>
        /// Reads in strict declaration order. With two strings and five lists the layout is
        /// variable, so an inserted, removed or reordered read here shifts everything after it.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_roleName = MessageSerializer.Read_String(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_SByte(reader);
            m_sex = MessageSerializer.Read_SByte(reader);
            m_head = MessageSerializer.Read_UInt32(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            m_roleForce = MessageSerializer.Read_UInt32(reader);
            m_equipHonorLevel = MessageSerializer.Read_Byte(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_playerKillValue = MessageSerializer.Read_Int32(reader);
            m_wingLevel = MessageSerializer.Read_Int32(reader);
            m_propValues = MessageSerializer.ReadList_Single(reader);
            m_equips = MessageSerializer.ReadList_EquipItemInfo(reader);
            m_fashionList = MessageSerializer.ReadList_UInt32(reader);
            // EquipRefineLevel and EquipStarLevel entries are decoded by their own list helpers in
            // MessageSerializer, so their layout is set there.
            m_equipRefines = MessageSerializer.ReadList_EquipRefineLevel(reader);
            m_equipStar = MessageSerializer.ReadList_EquipStarLevel(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Fashion entry pairing a uint id with a uint m_time, written and read in that order.
    /// </summary>
    public class RPView_FashionInfo : SerializeAble
    {
        public uint m_fashionID;
        public uint m_time;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_fashionID);
            MessageSerializer.Write_UInt32(writer, m_time);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_fashionID = MessageSerializer.Read_UInt32(reader);
            m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply: a role ID, then a list of RPView_FashionInfo, then a uint list.
    /// </summary>
    public class GS2U_LookRPInfo_Fashion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LookRPInfo_Fashion;
        public ulong m_roleID;
        public List<RPView_FashionInfo> m_datas;
        public List<uint> m_activeFashionSuitList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LookRPInfo_Fashion ret = new GS2U_LookRPInfo_Fashion();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            // The role ID comes first; the two lists follow back to back, so the second starts
            // wherever the first helper stops reading.
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_datas = MessageSerializer.ReadList_RPView_FashionInfo(reader);
            m_activeFashionSuitList = MessageSerializer.ReadList_UInt32(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Property entry: a byte key followed by a Single value.
    /// </summary>
    public class RPView_AddProp : SerializeAble
    {
        public byte m_prop;
        public float m_value;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_prop);
            MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_prop = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Pet record for the view reply, carrying its own RPView_AddProp list.
    /// </summary>
    public class RPView_PetBaseInfo : SerializeAble
    {
        public ushort m_petID;
        public byte m_petStar;
        public byte m_status;
        public string m_petName = string.Empty;
        public byte m_petRaw;
        public List<RPView_AddProp> m_petProps;
        /// <summary>
        /// UInt64 here, while LookPetInfo.m_petForce is UInt32, so the two pet record types have
        /// different wire layouts.
        /// </summary>
        public ulong m_petForce;
        public uint m_upCount;
        public uint m_petLevel;
        public uint m_petExp;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_petStar);
            MessageSerializer.Write_Byte(writer, m_status);
            MessageSerializer.Write_String(writer, m_petName);
            MessageSerializer.Write_Byte(writer, m_petRaw);
            // The property list comes before m_petForce, so the position of the force value
            // depends on how many properties were written.
            MessageSerializer.WriteList_RPView_AddProp(writer, m_petProps);
            MessageSerializer.Write_UInt64(writer, m_petForce);
            MessageSerializer.Write_UInt32(writer, m_upCount);
            MessageSerializer.Write_UInt32(writer, m_petLevel);
            MessageSerializer.Write_UInt32(writer, m_petExp);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_petStar = MessageSerializer.Read_Byte(reader);
            m_status = MessageSerializer.Read_Byte(reader);
            m_petName = MessageSerializer.Read_String(reader);
            m_petRaw = MessageSerializer.Read_Byte(reader);
            m_petProps = MessageSerializer.ReadList_RPView_AddProp(reader);
            m_petForce = MessageSerializer.Read_UInt64(reader);
            m_upCount = MessageSerializer.Read_UInt32(reader);
            m_petLevel = MessageSerializer.Read_UInt32(reader);
            m_petExp = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Pet id plus a byte slot, mirrored in both methods.
    /// </summary>
    public class RPView_AssistBattleInfo : SerializeAble
    {
        public ushort m_petID;
        public byte m_slot;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_slot);
            return (int)(writer.BaseStream.Position - _position);
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_slot = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }

    /// <summary>
    /// Incoming reply: a role ID, then a list of RPView_PetBaseInfo, then a list of
    /// RPView_AssistBattleInfo.
    /// </summary>
    public class GS2U_LookRPInfo_Pet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LookRPInfo_Pet;
        public ulong m_roleID;
        public List<RPView_PetBaseInfo> m_petInfoList;
        public List<RPView_AssistBattleInfo> m_infoList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LookRPInfo_Pet ret = new GS2U_LookRPInfo_Pet();
            ret.Deserialize(s);
            return ret;
        }
        public override MessageType GetId()
        {
            return ID;
        }
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _position = reader.BaseStream.Position;
            // Reads the role ID before the two lists; each list is parsed completely by its helper
            // before the next begins, which is how the second list's start is found.
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_petInfoList = MessageSerializer.ReadList_RPView_PetBaseInfo(reader);
            m_infoList = MessageSerializer.ReadList_RPView_AssistBattleInfo(reader);
            return (int)(reader.BaseStream.Position - _position);
        }
    }
}
