/*
 * Defines the pet-system wire types. Plain SerializeAble records (AddProp, PetSkillBaseInfo,
 * PetBaseInfo, PetEquipInfo, PetSkillCastResult) are nested inside BaseMessage subclasses through
 * MessageSerializer's Read_/ReadList_/WriteList_ helpers. Client-to-server messages (U2GS_) only
 * serialize, server-to-client ones (GS2U_) only deserialize through a static Create factory, and
 * PetSwitch and PetSkillReplace do both. Each method returns the change in stream position, and
 * each pair of methods must keep an identical field order, because one misplaced field shifts
 * every later read, including those of nested lists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{

    /// <summary>
    /// AddProp is one element of PetBaseInfo.m_petProps: a one-byte property selector and a float
    /// value. The field initializers make a fresh instance carry zeros.
    /// </summary>
    public class AddProp : SerializeAble
    {
        public byte m_prop = 0;
        public float m_value = 0f;

        /// <summary>
        /// The method writes the selector first and then the value, and returns the bytes written;
        /// for example, a position move from 40 to 45 returns 5.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_prop);
            MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_prop = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    /// <summary>
    /// PetSkillBaseInfo is the skill record used both in PetBaseInfo.m_skillList and on its own in
    /// GS2U_UpdatePetSkill. Its layout is byte, UInt16, UInt16, byte, byte, byte, in declaration
    /// order.
    /// </summary>
    public class PetSkillBaseInfo : SerializeAble
    {
        public byte m_petSkillIndex;
        public UInt16 m_petSkillId;
        public UInt16 m_petSkillCd;
        public byte m_petSkillType;
        public byte m_petSkillLv;
        /// <summary>
        /// The unlock flag travels as a byte rather than a bool, so any value from 0 to 255
        /// round-trips unchanged.
        /// </summary>
        public byte m_petSkillIsUnlock;

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_petSkillIndex);
            MessageSerializer.Write_UInt16(writer, m_petSkillId);
            MessageSerializer.Write_UInt16(writer, m_petSkillCd);
            MessageSerializer.Write_Byte(writer, m_petSkillType);
            MessageSerializer.Write_Byte(writer, m_petSkillLv);
            MessageSerializer.Write_Byte(writer, m_petSkillIsUnlock);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        /// <summary>
        /// The method reads in exactly the order that Serialize writes. Swapping any two reads of
        /// different widths would misalign every field after them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petSkillIndex = MessageSerializer.Read_Byte(reader);
            m_petSkillId = MessageSerializer.Read_UInt16(reader);
            m_petSkillCd = MessageSerializer.Read_UInt16(reader);
            m_petSkillType = MessageSerializer.Read_Byte(reader);
            m_petSkillLv = MessageSerializer.Read_Byte(reader);
            m_petSkillIsUnlock = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    /// <summary>
    /// PetBaseInfo is the full pet record, carried alone in GS2U_PetBaseInfo and as list elements
    /// in GS2U_PetInfoList. m_skillList and m_petProps have no initializer, so they stay null until
    /// Deserialize or the caller assigns them.
    /// </summary>
    public class PetBaseInfo : SerializeAble
    {
        public UInt16 m_petID; //宠物基表ID
        public string m_petName = string.Empty; //姓名
        public byte m_petStar; //星级
        public byte m_status; //宠物状态
        public List<PetSkillBaseInfo> m_skillList; //技能列表
        public byte m_petRaw;  //宠物资质
        public UInt64 m_petTime;  //限时宠物变成时间
        public List<AddProp> m_petProps; //属性点
        public UInt64 m_petForce; //战宠力
        public UInt32 m_upCount; //进阶次数
        public UInt32 m_petLevel; //宠物等级
        public UInt32 m_petExp; //宠物经验

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // Wire order differs from declaration order: ID, star, status, skill list, name, raw,
            // time, prop list, force, up count, level, exp. The name comes after the skill list,
            // so follow this sequence rather than the field list when changing the layout.
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_petStar);
            MessageSerializer.Write_Byte(writer, m_status);
            // Each nested list is written through its own MessageSerializer helper, which writes
            // the PetSkillBaseInfo or AddProp elements in the layout of those classes.
            MessageSerializer.WriteList_PetSkillBaseInfo(writer, m_skillList);
            MessageSerializer.Write_String(writer, m_petName);
            MessageSerializer.Write_Byte(writer, m_petRaw);
            MessageSerializer.Write_UInt64(writer, m_petTime);
            MessageSerializer.WriteList_AddProp(writer, m_petProps);
            MessageSerializer.Write_UInt64(writer, m_petForce);
            MessageSerializer.Write_UInt32(writer, m_upCount);
            MessageSerializer.Write_UInt32(writer, m_petLevel);
            MessageSerializer.Write_UInt32(writer, m_petExp);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_petStar = MessageSerializer.Read_Byte(reader);
            m_status = MessageSerializer.Read_Byte(reader);
            // Both lists are replaced with whatever the helpers return, so any list the instance
            // held before is dropped.
            m_skillList = MessageSerializer.ReadList_PetSkillBaseInfo(reader);
            m_petName = MessageSerializer.Read_String(reader);
            m_petRaw = MessageSerializer.Read_Byte(reader);
            m_petTime = MessageSerializer.Read_UInt64(reader);
            m_petProps = MessageSerializer.ReadList_AddProp(reader);
            m_petForce = MessageSerializer.Read_UInt64(reader);
            m_upCount = MessageSerializer.Read_UInt32(reader);
            m_petLevel = MessageSerializer.Read_UInt32(reader);
            m_petExp = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    /// <summary>
    /// PetEquipInfo is two bytes read and written in the same order, ID then level, and is read
    /// only as list elements of GS2U_PetEquipInfoList.
    /// </summary>
    public class PetEquipInfo : SerializeAble
    {
        public byte m_equipID; //装备基表ID
        public byte m_equipLv; //装备等级

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_equipLv);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_equipID = MessageSerializer.Read_Byte(reader);
            m_equipLv = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_AddTempPet
    public class GS2U_AddTempPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddTempPet;
        public UInt16 m_petID;

        /// <summary>
        /// This is the same Create pattern as the other GS2U_ messages: construct the message,
        /// deserialize it from the reader's position, and return it as BaseMessage, discarding the
        /// byte count.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddTempPet msg = new GS2U_AddTempPet();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_AddTempPet; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_PetEquipInfoList
    public class GS2U_PetEquipInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetEquipInfoList;
        public List<PetEquipInfo> m_petEquipInfoList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetEquipInfoList msg = new GS2U_PetEquipInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_PetEquipInfoList; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // The whole message body is one PetEquipInfo list, so the returned size is the size of
            // that list as the helper reads it.
            m_petEquipInfoList = MessageSerializer.ReadList_PetEquipInfo(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_PetBaseInfo
    public class GS2U_PetBaseInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetBaseInfo;
        public PetBaseInfo m_info;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetBaseInfo msg = new GS2U_PetBaseInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_PetBaseInfo; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // Read_PetBaseInfo supplies the nested record, so this message's layout follows any
            // change made to PetBaseInfo.
            m_info = MessageSerializer.Read_PetBaseInfo(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_PetInfoList
    public class GS2U_PetInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetInfoList;
        public List<PetBaseInfo> m_petInfoList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetInfoList msg = new GS2U_PetInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_PetInfoList; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // Each element is read with the PetBaseInfo layout, so a layout error in one pet
            // shifts the reads of every pet after it.
            m_petInfoList = MessageSerializer.ReadList_PetBaseInfo(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_UpdatePetSkill
    public class GS2U_UpdatePetSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdatePetSkill;
        public UInt16 m_petID; //宠物基表ID
        public PetSkillBaseInfo m_skillInfo;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdatePetSkill msg = new GS2U_UpdatePetSkill();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_UpdatePetSkill; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // The pet ID is read first and then one PetSkillBaseInfo record in that record's own
            // layout.
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_skillInfo = MessageSerializer.Read_PetSkillBaseInfo(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgU2GS_PetSkillOperate
    public class U2GS_PetSkillOperate : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetSkillOperate;
        public UInt16 m_operationType; //CS_OPERATION_UNLOCK
        public UInt16 m_petID; //宠物ID
        public UInt16 m_petSkillId; //宠物技能ID

        public override MessageType GetId() { return MessageType.MSG_U2GS_PetSkillOperate; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // Three UInt16 values are written in the order operation, pet, skill, which the
            // receiver must read in the same order.
            MessageSerializer.Write_UInt16(writer, m_operationType);
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_UInt16(writer, m_petSkillId);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgPetSwitch
    public class PetSwitch : BaseMessage
    {
        /// <summary>
        /// PetSwitch is used in both directions, so it has both a Create factory and a Serialize
        /// override around the same single UInt16.
        /// </summary>
        public const MessageType ID = MessageType.MSG_PetSwitch;
        public UInt16 m_petId; //宠物基表ID

        public static BaseMessage Create(BinaryReader s)
        {
            PetSwitch msg = new PetSwitch();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_PetSwitch; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petId);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petId = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgU2GS_UpStartPet
    public class U2GS_UpStartPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UpStartPet;
        public UInt16 m_petID; //宠物基表ID

        public override MessageType GetId() { return MessageType.MSG_U2GS_UpStartPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // The pet ID is the only payload, so the request carries nothing beyond which pet it
            // targets.
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_RawPet
    public class U2GS_RawPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RawPet;
        public UInt16 m_petID; //宠物基表ID

        public override MessageType GetId() { return MessageType.MSG_U2GS_RawPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // This has the same one-field layout as U2GS_UpStartPet, so the two are told apart
            // only by their MessageType.
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgGS2U_UpStartPetResult
    public class GS2U_UpStartPetResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpStartPetResult;
        public UInt16 m_petID; //宠物基表ID
        public byte m_curStar; //当前星级
        public UInt16 m_petSkillID; //获得的附加技能

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpStartPetResult msg = new GS2U_UpStartPetResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_UpStartPetResult; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // Widths are mixed as UInt16, byte, UInt16, so reading m_curStar with any other width
            // would also corrupt m_petSkillID.
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_curStar = MessageSerializer.Read_Byte(reader);
            m_petSkillID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgU2GS_PetLevelUp
    public class U2GS_PetLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetLevelUp;
        public UInt16 m_petID; //宠物基表ID
        /// <summary>
        /// The item is identified by a 64-bit value, unlike the 16-bit pet ID beside it.
        /// </summary>
        public UInt64 m_itemUID; //物品COde
        public UInt16 m_useNum; //数量

        public override MessageType GetId() { return MessageType.MSG_U2GS_PetLevelUp; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            // The write order is pet, item, count.
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_UInt16(writer, m_useNum);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgGS2U_PetLevelUp
    public class GS2U_PetLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetLevelUp;
        public UInt16 m_petID; //宠物基表ID
        public UInt16 m_petLevel; //宠物等级
        public UInt32 m_petExp; //宠物经验

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetLevelUp msg = new GS2U_PetLevelUp();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_PetLevelUp; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            // In this message m_petLevel is read as a UInt16, while PetBaseInfo carries the level
            // as a UInt32. Each message keeps its own width.
            m_petLevel = MessageSerializer.Read_UInt16(reader);
            m_petExp = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_DeletePet
    public class GS2U_DeletePet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeletePet;
        public UInt16 m_petID; //宠物基表ID

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DeletePet msg = new GS2U_DeletePet();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_DeletePet; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgGS2U_RawPetResult
    public class GS2U_RawPetResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RawPetResult;
        public UInt16 m_petID; //宠物基表ID
        /// <summary>
        /// m_curRaw is one byte, matching the width of PetBaseInfo.m_petRaw.
        /// </summary>
        public byte m_curRaw; //当前资质

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RawPetResult msg = new GS2U_RawPetResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_RawPetResult; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_curRaw = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }

    // CMsgU2GS_PetSkillCast
    public class U2GS_PetSkillCast : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PetSkillCast;
        public UInt16 m_petID; //宠物基表ID
        /// <summary>
        /// m_skillIDs starts as null, so the caller fills it before Serialize hands it to
        /// WriteList_UInt16.
        /// </summary>
        public List<UInt16> m_skillIDs; //请求的技能Id 

        public override MessageType GetId() { return MessageType.MSG_U2GS_PetSkillCast; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            // The pet ID goes first and then the skill ID list, which WriteList_UInt16 writes.
            MessageSerializer.WriteList_UInt16(writer, m_skillIDs);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    /// <summary>
    /// PetSkillCastResult maps a requested skill to its replacement and the new level. It is three
    /// UInt16 values, read and written in the same order, and is used only as list elements of
    /// GS2U_PetSkillCastResult.
    /// </summary>
    public class PetSkillCastResult : SerializeAble
    {
        public UInt16 m_oldSkillID; //请求技能Id 
        public UInt16 m_newSkillID; //新技能Id 
        public UInt16 m_newSkillLevel; //新技能等级 

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_oldSkillID);
            MessageSerializer.Write_UInt16(writer, m_newSkillID);
            MessageSerializer.Write_UInt16(writer, m_newSkillLevel);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_oldSkillID = MessageSerializer.Read_UInt16(reader);
            m_newSkillID = MessageSerializer.Read_UInt16(reader);
            m_newSkillLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }
    // CMsgGS2U_PetSkillCastResult
    public class GS2U_PetSkillCastResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetSkillCastResult;
        public UInt16 m_petID; //宠物基表ID
        public List<PetSkillCastResult> m_skillList; //技能消耗结果

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetSkillCastResult msg = new GS2U_PetSkillCastResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_PetSkillCastResult; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            // The result list follows the pet ID, and each element is read with the
            // PetSkillCastResult layout.
            m_skillList = MessageSerializer.ReadList_PetSkillCastResult(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }
    // CMsgPetSkillReplace
    public class PetSkillReplace : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_PetSkillReplace;
        public UInt16 m_petID; //宠物基表ID

        public static BaseMessage Create(BinaryReader s)
        {
            PetSkillReplace msg = new PetSkillReplace();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_PetSkillReplace; }

        /// <summary>
        /// PetSkillReplace is used in both directions and carries only the pet ID, so Serialize and
        /// Deserialize must stay symmetric for the one UInt16.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_petID);
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }
    // CMsgU2GS_OnMountPet
    public class U2GS_OnMountPet : BaseMessage
    {
        /// <summary>
        /// This is the first of four body-less requests (on, off, show, hide). Each writes nothing
        /// and returns 0, so only its MessageType distinguishes it.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_OnMountPet;
        public override MessageType GetId() { return MessageType.MSG_U2GS_OnMountPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_OffMountPet
    public class U2GS_OffMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OffMountPet;
        public override MessageType GetId() { return MessageType.MSG_U2GS_OffMountPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_ShowMountPet
    public class U2GS_ShowMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ShowMountPet;
        public override MessageType GetId() { return MessageType.MSG_U2GS_ShowMountPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }

    // CMsgU2GS_HideMountPet
    public class U2GS_HideMountPet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_HideMountPet;
        public override MessageType GetId() { return MessageType.MSG_U2GS_HideMountPet; }

        public override int Serialize(BinaryWriter writer)
        {
            long write_begin_pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - write_begin_pos);
        }
    }
    // CMsgGS2U_OnMountPetAck
    public class GS2U_OnMountPetAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OnMountPetAck;
        public UInt64 m_ownerCode;
        public UInt64 m_petCode;
        public UInt16 m_petId; //宠物基表ID
        public UInt64 m_guestCode;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OnMountPetAck msg = new GS2U_OnMountPetAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_OnMountPetAck; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_begin_pos = reader.BaseStream.Position;
            // The read order is owner code, pet code, pet ID, guest code. The UInt16 pet ID sits
            // between 64-bit fields, so a wrong width there would shift the guest code.
            m_ownerCode = MessageSerializer.Read_UInt64(reader);
            m_petCode = MessageSerializer.Read_UInt64(reader);
            m_petId = MessageSerializer.Read_UInt16(reader);
            m_guestCode = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - read_begin_pos);
        }
    }
}
