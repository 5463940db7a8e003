/*
 * Carries one account character in a fixed field order: ids and name, level, race, sex, career,
 * head, the two maps, the rename flag, wing level, then three lists. Deserialize reads exactly
 * what Serialize writes, in the same order. Any field added or moved must change both methods and
 * the peer that produces this data. Each method returns how many bytes the stream moved, which
 * depends on the name and the list lengths.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One character of the account in GS2U_UserPlayerList: what the select panel shows and the
    /// model is dressed with, and the map the character is on.
    /// </summary>
    public class UserPlayerData : SerializeAble
    {
    public ulong m_roleID;
    /// <summary>
    /// Empty rather than null on a fresh instance, so Serialize has a name to write.
    /// </summary>
    public string m_name = string.Empty;
    public short m_level;
    public sbyte m_race;
    public sbyte m_sex;
    public uint m_career;
    public int m_head;
    public uint m_mapID;
    public uint m_oldMapID;
    public bool m_canRename;
    public int m_wingLevel;
    /// <summary>
    /// The three lists start null; Deserialize replaces them with whatever the ReadList calls
    /// return.
    /// </summary>
    public List<visibleEquip> m_visible_equips;
    public List<ushort> m_fashionList;
    public List<refineLevel> m_refine_levels;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
        		MessageSerializer.Write_String(writer,m_name);
        		MessageSerializer.Write_Int16(writer,m_level);
        		MessageSerializer.Write_SByte(writer,m_race);
        		MessageSerializer.Write_SByte(writer,m_sex);
        		MessageSerializer.Write_UInt32(writer,m_career);
        		MessageSerializer.Write_Int32(writer,m_head);
        		MessageSerializer.Write_UInt32(writer,m_mapID);
        		MessageSerializer.Write_UInt32(writer,m_oldMapID);
        		MessageSerializer.Write_Boolean(writer,m_canRename);
        		MessageSerializer.Write_Int32(writer,m_wingLevel);
        		// The lists come after all the fixed-width fields, so their element counts only
        		// affect where the message ends.
        		MessageSerializer.WriteList_visibleEquip(writer,m_visible_equips);
        		MessageSerializer.WriteList_UInt16(writer,m_fashionList);
        		MessageSerializer.WriteList_refineLevel(writer,m_refine_levels);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    /// <summary>
    /// Every field is reassigned here, so nothing from an earlier read survives in a reused
    /// instance.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_roleID = MessageSerializer.Read_UInt64(reader);
        		m_name = MessageSerializer.Read_String(reader);
        		m_level = MessageSerializer.Read_Int16(reader);
        		m_race = MessageSerializer.Read_SByte(reader);
        		m_sex = MessageSerializer.Read_SByte(reader);
        		m_career = MessageSerializer.Read_UInt32(reader);
        		m_head = MessageSerializer.Read_Int32(reader);
        		m_mapID = MessageSerializer.Read_UInt32(reader);
        		m_oldMapID = MessageSerializer.Read_UInt32(reader);
        		m_canRename = MessageSerializer.Read_Boolean(reader);
        		m_wingLevel = MessageSerializer.Read_Int32(reader);
        		m_visible_equips = MessageSerializer.ReadList_visibleEquip(reader);
        		m_fashionList = MessageSerializer.ReadList_UInt16(reader);
        		m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
