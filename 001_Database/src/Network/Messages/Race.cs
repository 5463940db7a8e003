/*
 * Declares race data and the messages that carry it: a role summary with a server name, a team
 * roster, item lists, progress values and a combined team record. The SerializeAble types nest:
 * RaceTeamEx writes its RaceTeamBase, RaceTeamItem and RaceTeamSort through the matching
 * MessageSerializer helpers, and RaceTeamBase holds a list of CrossRoleBase. U2GS requests only
 * serialize, and GS2U classes build themselves through Create and Deserialize. Every method
 * returns the bytes the stream advanced, and each read order mirrors the matching write order.
 */
using System.Collections.Generic;

namespace Network.Messages
{
    public class CrossRoleBase : SerializeAble
    {
        /// <summary>
        /// Both strings start empty rather than null, so a newly built instance already has values
        /// for them; m_face has no initializer and stays null until it is assigned or read.
        /// </summary>
        public string m_name = string.Empty;
        public string m_server = string.Empty;
        public ulong m_id;
        public ushort m_level;
        public uint m_career;
        public byte m_race;
        public byte m_sex;
        public int m_head;
        public List<byte> m_face;
        public ulong m_maxForce;
        /// <summary>
        /// Second power value stored alongside m_maxForce; both are UInt64 and are the last fields
        /// on the wire.
        /// </summary>
        public ulong m_maxForceNoPet;

        /// <summary>
        /// The wire order differs from the declaration order: m_id is written first, then the two
        /// strings, so any change must keep Serialize and Deserialize in step.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_server);
            MessageSerializer.Write_UInt16(writer, m_level);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_Byte(writer, m_race);
            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Int32(writer, m_head);
            MessageSerializer.WriteList_Byte(writer, m_face);
            MessageSerializer.Write_UInt64(writer, m_maxForce);
            MessageSerializer.Write_UInt64(writer, m_maxForceNoPet);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        /// <summary>
        /// Reads the same eleven fields in the same sequence as Serialize; the strings and the byte
        /// list vary in length, so every later field depends on those reads consuming exactly what
        /// was written.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_server = MessageSerializer.Read_String(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_head = MessageSerializer.Read_Int32(reader);
            m_face = MessageSerializer.ReadList_Byte(reader);
            m_maxForce = MessageSerializer.Read_UInt64(reader);
            m_maxForceNoPet = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Team roster: two UInt64 ids, a member list of CrossRoleBase, then a UInt16 pet id.
    /// </summary>
    public class RaceTeamBase : SerializeAble
    {
        public ulong m_applyID;
        public ulong m_leaderID;
        public List<CrossRoleBase> m_members;
        public ushort m_petID;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_applyID);
            MessageSerializer.Write_UInt64(writer, m_leaderID);
            MessageSerializer.WriteList_CrossRoleBase(writer, m_members);
            // The pet id follows the member list, so a reader must finish the whole list before it
            // reaches the pet id.
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_applyID = MessageSerializer.Read_UInt64(reader);
            m_leaderID = MessageSerializer.Read_UInt64(reader);
            m_members = MessageSerializer.ReadList_CrossRoleBase(reader);
            m_petID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Two byte lists of item ids, written and read A first, then B.
    /// </summary>
    public class RaceTeamItem : SerializeAble
    {
        public List<byte> m_listItemIDA;
        public List<byte> m_listItemIDB;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.WriteList_Byte(writer, m_listItemIDA);
            MessageSerializer.WriteList_Byte(writer, m_listItemIDB);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_listItemIDA = MessageSerializer.ReadList_Byte(reader);
            m_listItemIDB = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Progress snapshot: laps and milestone as bytes (0 to 255) and a UInt64 time.
    /// </summary>
    public class RaceTeamSort : SerializeAble
    {
        public byte m_laps;
        public byte m_milestone;
        public ulong m_time;

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_laps);
            MessageSerializer.Write_Byte(writer, m_milestone);
            MessageSerializer.Write_UInt64(writer, m_time);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_laps = MessageSerializer.Read_Byte(reader);
            m_milestone = MessageSerializer.Read_Byte(reader);
            m_time = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Combined team record; it has its own m_applyID and m_base has another, so two apply id
    /// fields appear on the wire, one before and one inside the base record.
    /// </summary>
    public class RaceTeamEx : SerializeAble
    {
        public ulong m_applyID;
        public RaceTeamBase m_base;
        public RaceTeamItem m_item;
        public RaceTeamSort m_sort;
        public ulong m_giveUpID;

        /// <summary>
        /// Nested objects go through the typed Write_ helpers, and the order is apply id, base,
        /// item, sort, then give-up id.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_applyID);
            MessageSerializer.Write_RaceTeamBase(writer, m_base);
            MessageSerializer.Write_RaceTeamItem(writer, m_item);
            MessageSerializer.Write_RaceTeamSort(writer, m_sort);
            MessageSerializer.Write_UInt64(writer, m_giveUpID);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }

        /// <summary>
        /// Mirrors Serialize; the result of each Read_ helper replaces the previous nested
        /// reference.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_applyID = MessageSerializer.Read_UInt64(reader);
            m_base = MessageSerializer.Read_RaceTeamBase(reader);
            m_item = MessageSerializer.Read_RaceTeamItem(reader);
            m_sort = MessageSerializer.Read_RaceTeamSort(reader);
            m_giveUpID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Sync carrying one RaceTeamBase; its layout is identical to GS2U_RaceApply_Ack.
    /// </summary>
    public class GS2U_RaceApplyInfo_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceApplyInfo_Sync;

        public RaceTeamBase m_info;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceApplyInfo_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceApplyInfo_Sync;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_info = MessageSerializer.Read_RaceTeamBase(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_RaceApply_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RaceApply_Request;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RaceApply_Request;
        }

        /// <summary>
        /// No payload, so Serialize returns 0.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    public  class GS2U_RaceApply_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceApply_Ack;

        public RaceTeamBase m_info;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceApply_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceApply_Ack;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_info = MessageSerializer.Read_RaceTeamBase(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_RaceCancel_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RaceCancel_Request;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RaceCancel_Request;
        }

        /// <summary>
        /// The cancel request is empty as well, so Serialize returns 0.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// The cancel reply carries only a CrossRoleBase, decoded with Read_CrossRoleBase.
    /// </summary>
    public class GS2U_RaceCancel_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceCancel_Ack;

        public CrossRoleBase m_role;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceCancel_Ack();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceCancel_Ack;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_role = MessageSerializer.Read_CrossRoleBase(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class GS2U_RaceType_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceType_Sync;

        public byte m_type;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceType_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceType_Sync;
        }

        /// <summary>
        /// One byte read, so the result is the size the serializer uses for a byte.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Map state: four scalar fields followed by a variable-length list of RaceTeamEx records.
    /// </summary>
    public class GS2U_RaceMapState_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceMapState_Sync;

        public byte m_type;
        public byte m_state;
        /// <summary>
        /// Seconds as a UInt16, so at most 65535.
        /// </summary>
        public ushort m_sec;
        public uint m_timeBegin;
        public List<RaceTeamEx> m_info;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceMapState_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceMapState_Sync;
        }

        /// <summary>
        /// The order is type, state, seconds, start time, then team list; because the list comes
        /// last, its length cannot shift the scalar fields.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_state = MessageSerializer.Read_Byte(reader);
            m_sec = MessageSerializer.Read_UInt16(reader);
            m_timeBegin = MessageSerializer.Read_UInt32(reader);
            m_info = MessageSerializer.ReadList_RaceTeamEx(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Progress update for one team, identified by m_applyID and carrying a RaceTeamSort.
    /// </summary>
    public class GS2U_RaceMapMilestone_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceMapMilestone_Sync;

        public ulong m_applyID;
        public RaceTeamSort m_sort;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceMapMilestone_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceMapMilestone_Sync;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_applyID = MessageSerializer.Read_UInt64(reader);
            m_sort = MessageSerializer.Read_RaceTeamSort(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    public class U2GS_RaceMapItem_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RaceMapItem_Request;

        /// <summary>
        /// Item id as a single byte, the same type as the elements of the RaceTeamItem lists.
        /// </summary>
        public byte m_itemID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RaceMapItem_Request;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long _fieldCount_position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_itemID);
            return (int)(writer.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Item event: two ids, a flag, the item id, then the full RaceTeamItem state.
    /// </summary>
    public class GS2U_RaceMapItem_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceMapItem_Sync;

        public ulong m_applyID;
        public ulong m_roleID;
        public bool m_getOrUse;
        public byte m_itemID;
        public RaceTeamItem m_item;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceMapItem_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceMapItem_Sync;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_applyID = MessageSerializer.Read_UInt64(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_getOrUse = MessageSerializer.Read_Boolean(reader);
            m_itemID = MessageSerializer.Read_Byte(reader);
            m_item = MessageSerializer.Read_RaceTeamItem(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }

    /// <summary>
    /// Give-up notice: a completion flag, a reason byte and the role, read in that order.
    /// </summary>
    public class GS2U_RaceMapGiveUp_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RaceMapGiveUp_Sync;

        public bool m_isComplete;
        public byte m_reason;
        public CrossRoleBase m_role;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            var msg = new GS2U_RaceMapGiveUp_Sync();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RaceMapGiveUp_Sync;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long _fieldCount_position = reader.BaseStream.Position;
            m_isComplete = MessageSerializer.Read_Boolean(reader);
            m_reason = MessageSerializer.Read_Byte(reader);
            m_role = MessageSerializer.Read_CrossRoleBase(reader);
            return (int)(reader.BaseStream.Position - _fieldCount_position);
        }
    }
}
