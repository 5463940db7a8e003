/*
 * Decodes an incoming list that pairs an Int16 type with a UInt32 count. The element record
 * lifeSkillCanUseCount writes and reads its two fields in the same order.
 * GS2U_LifeSkillCanUseCount only reads the list, through Create and Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    /// <summary>
    /// Type comes first, then count. Serialize and Deserialize must keep this order in step.
    /// </summary>
    public class lifeSkillCanUseCount : SerializeAble
    {
        public Int16 m_type;
        /// <summary>
        /// Unsigned, so a count decoded here is never negative.
        /// </summary>
        public UInt32 m_count;
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int16(writer, this.m_type);
            MessageSerializer.Write_UInt32(writer, this.m_count);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_type = MessageSerializer.Read_Int16(reader);
            this.m_count = MessageSerializer.Read_UInt32(reader);
            // For example, if the reader starts at position 30 and ends at 36, the method returns
            // 6.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    public class GS2U_LifeSkillCanUseCount : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LifeSkillCanUseCount;
        /// <summary>
        /// Null until Deserialize assigns the result of ReadList_lifeSkillCanUseCount.
        /// </summary>
        public List<lifeSkillCanUseCount> m_listNew;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_LifeSkillCanUseCount msg = new GS2U_LifeSkillCanUseCount();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LifeSkillCanUseCount;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_listNew = MessageSerializer.ReadList_lifeSkillCanUseCount(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
