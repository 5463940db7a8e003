/*
 * Holds the state of one entity that has come into view, and moves it to and from the wire.
 * Serialize and Deserialize walk the fields in the same order with matching types. A field added,
 * removed or retyped on one side must change on the other side at the same place, or every later
 * field and the buff list are read from the wrong bytes. Both methods return the number of bytes
 * they moved.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// A monster or carrier that came into view: where it is and goes, how it moves, its owner
    /// and its buffs.
    /// </summary>
    public class LookInfoMonster : SerializeAble
    {
    public ulong m_code;
    public uint m_id;
    public byte m_type;
    public ulong m_usercode;
    /// <summary>
    /// Read_String never returns null, so after Deserialize the name is never null either.
    /// </summary>
    public string m_name = string.Empty;
    public float m_x;
    public float m_y;
    public float m_rotW;
    public float m_targetX;
    public float m_targetY;
    public float m_move_speed;
    public float m_attack_speed;
    public byte m_moveStatus;
    public byte m_hp_per;
    /// <summary>
    /// Signed byte, so the range is -128 to 127.
    /// </summary>
    public sbyte m_camp;
    public short m_level;
    public ulong m_groupID;
    public ulong m_guildID;
    /// <summary>
    /// Written and read last, by the BuffBaseInfo list helpers.
    /// </summary>
    public BuffBaseInfo_List m_buffs;
    public override int Serialize(BinaryWriter writer)
    {
    		// The size written is 72 fixed bytes plus the name's UTF-8 bytes plus the buff list.
    		// The 72 are 8+4+1+8 for code, id, type and user code, 2 for the name count, 28 for
    		// seven 4-byte floats, 3 for the single bytes, 2 for the level and 16 for the two ids.
    		// A name of "Wolf" adds 4, giving 76 before the buffs.
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_code);
        		MessageSerializer.Write_UInt32(writer,m_id);
        		MessageSerializer.Write_Byte(writer,m_type);
        		MessageSerializer.Write_UInt64(writer,m_usercode);
        		// A null name is written as an empty string.
        		MessageSerializer.Write_String(writer,m_name);
        		MessageSerializer.Write_Single(writer,m_x);
        		MessageSerializer.Write_Single(writer,m_y);
        		MessageSerializer.Write_Single(writer,m_rotW);
        		MessageSerializer.Write_Single(writer,m_targetX);
        		MessageSerializer.Write_Single(writer,m_targetY);
        		MessageSerializer.Write_Single(writer,m_move_speed);
        		MessageSerializer.Write_Single(writer,m_attack_speed);
        		MessageSerializer.Write_Byte(writer,m_moveStatus);
        		MessageSerializer.Write_Byte(writer,m_hp_per);
        		MessageSerializer.Write_SByte(writer,m_camp);
        		MessageSerializer.Write_Int16(writer,m_level);
        		MessageSerializer.Write_UInt64(writer,m_groupID);
        		MessageSerializer.Write_UInt64(writer,m_guildID);
        		MessageSerializer.WriteList_BuffBaseInfo(writer,m_buffs);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		// Mirrors Serialize field by field, so for the same values it returns the same size
    		// that Serialize wrote.
    		long startPosition = reader.BaseStream.Position;
        		m_code = MessageSerializer.Read_UInt64(reader);
        		m_id = MessageSerializer.Read_UInt32(reader);
        		m_type = MessageSerializer.Read_Byte(reader);
        		m_usercode = MessageSerializer.Read_UInt64(reader);
        		m_name = MessageSerializer.Read_String(reader);
        		m_x = MessageSerializer.Read_Single(reader);
        		m_y = MessageSerializer.Read_Single(reader);
        		m_rotW = MessageSerializer.Read_Single(reader);
        		m_targetX = MessageSerializer.Read_Single(reader);
        		m_targetY = MessageSerializer.Read_Single(reader);
        		m_move_speed = MessageSerializer.Read_Single(reader);
        		m_attack_speed = MessageSerializer.Read_Single(reader);
        		m_moveStatus = MessageSerializer.Read_Byte(reader);
        		m_hp_per = MessageSerializer.Read_Byte(reader);
        		m_camp = MessageSerializer.Read_SByte(reader);
        		m_level = MessageSerializer.Read_Int16(reader);
        		m_groupID = MessageSerializer.Read_UInt64(reader);
        		m_guildID = MessageSerializer.Read_UInt64(reader);
        		m_buffs = MessageSerializer.ReadList_BuffBaseInfo(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
