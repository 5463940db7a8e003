/*
 * Decodes an incoming full list of life skill records. LifeSkillInfo holds a type, a level and an
 * experience value, and it writes and reads them in the same order. GS2U_InitLifeSkillList fills
 * its list through ReadList_LifeSkillInfo. GS2U_UpdateLifeSkill reuses the same record for a
 * single entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    /// <summary>
    /// Field order here defines the wire layout, which is type, then level, then experience.
    /// Serialize and Deserialize must change together, or a round trip will misplace values.
    /// </summary>
    public class LifeSkillInfo : SerializeAble
    {
        public Int16 m_type;
        public Int16 m_level;
        public Int32 m_exp;
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int16(writer, this.m_type);
            MessageSerializer.Write_Int16(writer, this.m_level);
            MessageSerializer.Write_Int32(writer, this.m_exp);
            // For example, if the writer starts at position 100 and the three writes leave it at
            // 108, the method returns 8.
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_type = MessageSerializer.Read_Int16(reader);
            this.m_level = MessageSerializer.Read_Int16(reader);
            this.m_exp = MessageSerializer.Read_Int32(reader);
            // Mirrors Serialize. The return value is how far the reader advanced, not how many
            // fields were read.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    public class GS2U_InitLifeSkillList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitLifeSkillList;
        /// <summary>
        /// Null until Deserialize runs; afterwards it holds whatever ReadList_LifeSkillInfo
        /// returned.
        /// </summary>
        public List<LifeSkillInfo> m_infos;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_InitLifeSkillList msg = new GS2U_InitLifeSkillList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitLifeSkillList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_infos = MessageSerializer.ReadList_LifeSkillInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
