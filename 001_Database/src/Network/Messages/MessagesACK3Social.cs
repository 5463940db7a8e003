/*
 * Describes a friend's data as two records: Friend2InfoSimple with identity and appearance fields,
 * and Friend2InfoBase, which nests a Friend2InfoSimple and adds relation, time and count fields.
 * Each record's Serialize and Deserialize walk the same fields in the same order and return how
 * far the stream moved. Friend2InfoBase hands its nested record to MessageSerializer first, so the
 * simple fields lead its layout.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class Friend2InfoSimple : SerializeAble
    {
        public UInt64 m_id;
        /// <summary>
        /// Starts as an empty string, so a record whose name was never set still has a string value
        /// when Serialize writes it.
        /// </summary>
        public string m_name = string.Empty;
        public UInt16 m_level;
        public UInt32 m_career;
        public byte m_race;
        public byte m_sex;
        /// <summary>
        /// Signed 32-bit, unlike the unsigned level and career fields, and it is written with
        /// Write_Int32 to match.
        /// </summary>
        public Int32 m_head;

        public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_id);

            MessageSerializer.Write_String(writer, m_name);

            MessageSerializer.Write_UInt16(writer, m_level);

            MessageSerializer.Write_UInt32(writer, m_career);

            MessageSerializer.Write_Byte(writer, m_race);

            MessageSerializer.Write_Byte(writer, m_sex);

            MessageSerializer.Write_Int32(writer, m_head);



            return (int)(writer.BaseStream.Position - write_start_position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt64(reader);

            m_name = MessageSerializer.Read_String(reader);

            m_level = MessageSerializer.Read_UInt16(reader);

            m_career = MessageSerializer.Read_UInt32(reader);

            m_race = MessageSerializer.Read_Byte(reader);

            m_sex = MessageSerializer.Read_Byte(reader);

            m_head = MessageSerializer.Read_Int32(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    public class Friend2InfoBase : SerializeAble
    {
        /// <summary>
        /// Has no initializer, so it is null until it is assigned or filled by Deserialize; it is
        /// the first thing both methods handle.
        /// </summary>
        public Friend2InfoSimple m_simple;
        public UInt64 m_code;
        /// <summary>
        /// Also starts null; it is written with WriteList_Byte and read back with ReadList_Byte,
        /// between m_code and m_vipLv.
        /// </summary>
        public List<byte> m_face;
        public byte m_vipLv;
        public string m_familyName = string.Empty;
        public UInt64 m_force;
        public UInt32 m_timeRelation;
        public UInt32 m_timeLastOnline;
        public UInt32 m_timeLastInteractive;
        public UInt32 m_like;
        public UInt32 m_charm;
        public Boolean m_isGiveLike;
        public Boolean m_isBeGiveLike;
        public Boolean m_isMarried;
        /// <summary>
        /// Written last, after the three Boolean flags, so any new field has to go after it on both
        /// sides to keep earlier positions unchanged.
        /// </summary>
        public float m_distance;

        public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Friend2InfoSimple(writer, m_simple);

            MessageSerializer.Write_UInt64(writer, m_code);

            MessageSerializer.WriteList_Byte(writer, m_face);

            MessageSerializer.Write_Byte(writer, m_vipLv);

            MessageSerializer.Write_String(writer, m_familyName);

            MessageSerializer.Write_UInt64(writer, m_force);

            MessageSerializer.Write_UInt32(writer, m_timeRelation);

            MessageSerializer.Write_UInt32(writer, m_timeLastOnline);

            MessageSerializer.Write_UInt32(writer, m_timeLastInteractive);

            MessageSerializer.Write_UInt32(writer, m_like);

            MessageSerializer.Write_UInt32(writer, m_charm);

            MessageSerializer.Write_Boolean(writer, m_isGiveLike);

            MessageSerializer.Write_Boolean(writer, m_isBeGiveLike);

            MessageSerializer.Write_Boolean(writer, m_isMarried);

            MessageSerializer.Write_Single(writer, m_distance);



            return (int)(writer.BaseStream.Position - write_start_position);
        }

        /// <summary>
        /// Reads the nested simple record, then each field in Serialize's order. The result covers
        /// the nested record and the list too; a reader starting at 200 and ending at 290 returns
        /// 90.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_simple = MessageSerializer.Read_Friend2InfoSimple(reader);

            m_code = MessageSerializer.Read_UInt64(reader);

            m_face = MessageSerializer.ReadList_Byte(reader);

            m_vipLv = MessageSerializer.Read_Byte(reader);

            m_familyName = MessageSerializer.Read_String(reader);

            m_force = MessageSerializer.Read_UInt64(reader);

            m_timeRelation = MessageSerializer.Read_UInt32(reader);

            m_timeLastOnline = MessageSerializer.Read_UInt32(reader);

            m_timeLastInteractive = MessageSerializer.Read_UInt32(reader);

            m_like = MessageSerializer.Read_UInt32(reader);

            m_charm = MessageSerializer.Read_UInt32(reader);

            m_isGiveLike = MessageSerializer.Read_Boolean(reader);

            m_isBeGiveLike = MessageSerializer.Read_Boolean(reader);

            m_isMarried = MessageSerializer.Read_Boolean(reader);

            m_distance = MessageSerializer.Read_Single(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
}
