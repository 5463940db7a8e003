/*
 * Defines SkillInfo, a record of an ID, a level and a remaining cooldown that it writes and reads
 * in that order. It also decodes an incoming message that carries only an ID and a level.
 * SkillInfo is reused by the skill info list message and by the upgrade result message.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    /// <summary>
    /// Symmetric record. Serialize and Deserialize must list the three fields in the same order for
    /// a round trip to keep each value in place.
    /// </summary>
    public class SkillInfo : SerializeAble
    {
        public UInt32 m_id;
        public UInt32 m_level;
        public UInt32 m_remainCD;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_id);
            MessageSerializer.Write_UInt32(writer, this.m_level);
            MessageSerializer.Write_UInt32(writer, this.m_remainCD);
            // For example, if the writer starts at position 0 and ends at 12 after the three
            // writes, the method returns 12.
            return (int)(writer.BaseStream.Position - startPos);
        }


        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_id = MessageSerializer.Read_UInt32(reader);
            this.m_level = MessageSerializer.Read_UInt32(reader);
            this.m_remainCD = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }



    /// <summary>
    /// Shares the field names m_id and m_level with SkillInfo but has no cooldown field, so it does
    /// not read a SkillInfo record.
    /// </summary>
    public class GS2U_SkillInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SkillInfo;
        public UInt32 m_id;
        public UInt32 m_level;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_SkillInfo msg = new GS2U_SkillInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SkillInfo;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_id = MessageSerializer.Read_UInt32(reader);
            this.m_level = MessageSerializer.Read_UInt32(reader);
            // Returns the distance covered by the two reads.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
