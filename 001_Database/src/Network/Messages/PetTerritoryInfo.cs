/*
 * Packs five pet fields into a fixed order: id, level, star, force, territory. Nothing on the wire
 * names a field, so Serialize and Deserialize must list them identically, and any reordering
 * shifts every later read. Each returns the byte count the stream advanced.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// A pet as the territory panels show it: which pet, its level, stars and force, and the
    /// territory it works in (0 for none).
    /// </summary>
    public class PetTerritoryInfo : SerializeAble
    {
    public ushort m_petID;
    public ushort m_petLevel;
    public byte m_star;
    public uint m_petForce;
    public uint m_territoryID;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt16(writer,m_petID);
        		MessageSerializer.Write_UInt16(writer,m_petLevel);
        		// m_star is a single byte, so star values range from 0 to 255.
        		MessageSerializer.Write_Byte(writer,m_star);
        		MessageSerializer.Write_UInt32(writer,m_petForce);
        		MessageSerializer.Write_UInt32(writer,m_territoryID);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    /// <summary>
    /// Every field is overwritten from the reader, so nothing from an earlier read survives in a
    /// reused instance.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_petID = MessageSerializer.Read_UInt16(reader);
        		m_petLevel = MessageSerializer.Read_UInt16(reader);
        		m_star = MessageSerializer.Read_Byte(reader);
        		m_petForce = MessageSerializer.Read_UInt32(reader);
        		m_territoryID = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
