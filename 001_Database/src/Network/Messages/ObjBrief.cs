/*
 * Carries one object entry as three fields that Serialize writes and Deserialize reads in the same
 * order: code, then x, then y. Each method returns how far the stream moved.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One object in GS2U_ObjBrief: its code and where it is.
    /// </summary>
    public class ObjBrief : SerializeAble
    {
    public ulong m_code;
    public float m_x;
    public float m_y;
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_code);
        		MessageSerializer.Write_Single(writer,m_x);
        		MessageSerializer.Write_Single(writer,m_y);
		// The count is the change in stream position, so it stays correct if a field's width
		// changes. For example, a start of 40 and an end of 56 give 16.
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_code = MessageSerializer.Read_UInt64(reader);
        		m_x = MessageSerializer.Read_Single(reader);
        		m_y = MessageSerializer.Read_Single(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
