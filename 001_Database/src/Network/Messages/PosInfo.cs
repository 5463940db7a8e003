/*
 * Holds one path point; Serialize writes x before y and Deserialize reads them back in that same
 * order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One point of a movement path: two floats, eight bytes.
    /// </summary>
    public class PosInfo : SerializeAble
    {
    public float m_x;
    public float m_y;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Single(writer,m_x);
        		MessageSerializer.Write_Single(writer,m_y);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_x = MessageSerializer.Read_Single(reader);
        		m_y = MessageSerializer.Read_Single(reader);
		// Returns the position difference; a read that starts at 0 and ends at 8 returns 8.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
