/*
 * Defines the marriage-related messages and SkillInfoForMarraige, a nested skill record that is
 * read either singly or as a list. The U2GS_ classes only write and the GS2U_ classes only read,
 * each reader having a static Create that constructs an instance and fills it from a BinaryReader.
 * The proposal layouts overlap: the request writes an id, an item and text; the ask reads the same
 * values with a name after the id; the result replaces the text with a Boolean. Each layout is
 * exactly its sequence of MessageSerializer calls. Each method returns the bytes it moved past, as
 * the BaseStream.Position difference.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    // 123.232 伴侣基础信息
    public class GS2U_MarriageBaseInfo_Sync : BaseMessage
    {
        /// <summary>
        /// Layout: a UInt64 id, a string name, a byte, then two UInt32 values.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageBaseInfo_Sync;
        public ulong m_id;
        public string m_name = string.Empty;
        public byte m_sex;
        /// <summary>
        /// Kept as a raw UInt32; this class does no date conversion.
        /// </summary>
        public uint m_weddingDay;
        public uint m_closeness;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageBaseInfo_Sync newMsg = new GS2U_MarriageBaseInfo_Sync();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_weddingDay = MessageSerializer.Read_UInt32(reader);
            m_closeness = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriagePropose_Request : BaseMessage
    {
        /// <summary>
        /// The GS2U_MarriagePropose_Ask below carries these same three values but inserts a name
        /// string after the id, so the two layouts are not interchangeable.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriagePropose_Request;
        public ulong m_id;
        public uint m_item;
        /// <summary>
        /// Starts as an empty string, so a request sent without text does not pass null to
        /// Write_String.
        /// </summary>
        public string m_manifesto = string.Empty;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            // Write order is id, item, then text. Because the string comes last, its length
            // affects nothing after it in this message.
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_item);
            MessageSerializer.Write_String(writer, m_manifesto);

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriageProposeRefresh_Ack : BaseMessage
    {
        /// <summary>
        /// Declares no payload. Deserialize reads nothing and returns 0, so the message type is all
        /// this message carries.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageProposeRefresh_Ack;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageProposeRefresh_Ack newMsg = new GS2U_MarriageProposeRefresh_Ack();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriagePropose_Ask : BaseMessage
    {
        /// <summary>
        /// Layout: a UInt64 id, a string name, a UInt32 item and a string manifesto.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriagePropose_Ask;
        public ulong m_id;
        public string m_name = string.Empty;
        public uint m_item;
        public string m_manifesto = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriagePropose_Ask newMsg = new GS2U_MarriagePropose_Ask();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            // The two strings are separated by the UInt32 item. A length mismatch in m_name
            // therefore shifts m_item and the manifesto.
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_item = MessageSerializer.Read_UInt32(reader);
            m_manifesto = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriagePropose_Reply : BaseMessage
    {
        /// <summary>
        /// Payload is a UInt64 id followed by a Boolean. The width of the Boolean on the wire is
        /// decided by MessageSerializer.Write_Boolean.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriagePropose_Reply;
        public ulong m_id;
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriagePropose_Ack : BaseMessage
    {
        /// <summary>
        /// Starts with the same id, name and item fields as the ask, but ends with a Boolean
        /// (m_isS) instead of the manifesto string.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriagePropose_Ack;
        public ulong m_id;
        public string m_name = string.Empty;
        public uint m_item;
        public bool m_isS;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriagePropose_Ack newMsg = new GS2U_MarriagePropose_Ack();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_item = MessageSerializer.Read_UInt32(reader);
            m_isS = MessageSerializer.Read_Boolean(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriageBreak_Request : BaseMessage
    {
        /// <summary>
        /// The whole payload is one Boolean.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriageBreak_Request;
        public bool m_isTeam;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_Boolean(writer, m_isTeam);
            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriageBreak_Ack : BaseMessage
    {
        /// <summary>
        /// Carries a UInt64 id and a string name, the same leading pair as the ask.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageBreak_Ack;
        public ulong m_id;
        public string m_name = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageBreak_Ack newMsg = new GS2U_MarriageBreak_Ack();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriageSkillUp_Request : BaseMessage
    {
        /// <summary>
        /// Cost is written before id here, whereas SkillInfoForMarraige writes id first. Keep each
        /// order as it is when editing either class.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriageSkillUp_Request;
        public uint m_cost;
        public uint m_id;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_cost);
            MessageSerializer.Write_UInt32(writer, m_id);

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
    /// <summary>
    /// Nested record of two UInt32 values, id then exp, implemented in both directions. The
    /// level-up ack reads it singly through Read_SkillInfoForMarraige, and the skill sync reads it
    /// as a list.
    /// </summary>
    public class SkillInfoForMarraige : SerializeAble
    {
        public uint m_id;
        public uint m_exp;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            // For example, id 3 and exp 150 are written as two UInt32 values in that order, and
            // the return is how far they advanced the stream.
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_exp);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt32(reader);
            m_exp = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
    // 123.232 
    public class GS2U_MarriageSkillUp_Ack : BaseMessage
    {
        /// <summary>
        /// The nested skill record is read first, so its two UInt32 fields come before the old
        /// level, new level and old exp values.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageSkillUp_Ack;
        /// <summary>
        /// Stays null until Deserialize assigns it.
        /// </summary>
        public SkillInfoForMarraige m_skill;
        public uint m_lvOld;
        public uint m_lvNew;
        public uint m_expOld;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageSkillUp_Ack newMsg = new GS2U_MarriageSkillUp_Ack();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_skill = MessageSerializer.Read_SkillInfoForMarraige(reader);
            m_lvOld = MessageSerializer.Read_UInt32(reader);
            m_lvNew = MessageSerializer.Read_UInt32(reader);
            m_expOld = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriageSkill_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MarriageSkill_Sync;
        /// <summary>
        /// Stays null until Deserialize assigns the list returned by ReadList_SkillInfoForMarraige.
        /// </summary>
        public List<SkillInfoForMarraige> m_listSkill;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageSkill_Sync newMsg = new GS2U_MarriageSkill_Sync();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_listSkill = MessageSerializer.ReadList_SkillInfoForMarraige(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriageRingUp_Request : BaseMessage
    {
        /// <summary>
        /// The whole payload is one UInt32 cost.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriageRingUp_Request;
        public uint m_cost;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_cost);

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriageRingUp_Sync : BaseMessage
    {
        /// <summary>
        /// Carries six UInt32 values: old top, exp and level, then new top, exp and level. Within
        /// each group the order is top, exp, level, which differs from the skill ack, where the
        /// levels come before exp.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageRingUp_Sync;
        public uint m_topOld;
        public uint m_expOld;
        public uint m_lvOld;
        public uint m_topNew;
        public uint m_expNew;
        public uint m_lvNew;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageRingUp_Sync newMsg = new GS2U_MarriageRingUp_Sync();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_topOld = MessageSerializer.Read_UInt32(reader);
            m_expOld = MessageSerializer.Read_UInt32(reader);
            m_lvOld = MessageSerializer.Read_UInt32(reader);
            m_topNew = MessageSerializer.Read_UInt32(reader);
            m_expNew = MessageSerializer.Read_UInt32(reader);
            m_lvNew = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class GS2U_MarriageRingUpPartner_Sync : BaseMessage
    {
        /// <summary>
        /// Its layout is identical to GS2U_MarriageRingUp_Sync; only ID differs. The two messages
        /// can therefore only be told apart by their message type.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MarriageRingUpPartner_Sync;
        public uint m_topOld;
        public uint m_expOld;
        public uint m_lvOld;
        public uint m_topNew;
        public uint m_expNew;
        public uint m_lvNew;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MarriageRingUpPartner_Sync newMsg = new GS2U_MarriageRingUpPartner_Sync();
            newMsg.Deserialize(s);
            return newMsg;
        }

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;

            m_topOld = MessageSerializer.Read_UInt32(reader);
            m_expOld = MessageSerializer.Read_UInt32(reader);
            m_lvOld = MessageSerializer.Read_UInt32(reader);
            m_topNew = MessageSerializer.Read_UInt32(reader);
            m_expNew = MessageSerializer.Read_UInt32(reader);
            m_lvNew = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    // 123.232 
    public class U2GS_MarriageAcceptTask_Request : BaseMessage
    {
        /// <summary>
        /// Declares no payload; Serialize writes nothing and returns 0.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriageAcceptTask_Request;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
    
    // 123.232 
    public class U2GS_MarriageSubmitTask_Request : BaseMessage
    {
        /// <summary>
        /// Like the accept request, it declares no payload and its Serialize returns 0.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MarriageSubmitTask_Request;

        public override MessageType GetId()
        {
            return ID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - oldPos);
        }
    }
}
