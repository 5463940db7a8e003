/*
 * Decodes the pet fairy status sent by the server: Create builds the object and fills it by
 * reading two signed 32-bit integers.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The pet fairy's level and its points.
    /// </summary>
    public class GS2U_PetFairyInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetFairyInfo;
    public int m_level;
    public int m_point;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_PetFairyInfo data = new GS2U_PetFairyInfo();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_PetFairyInfo;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// Level is read before points, and swapping the two reads would give each field
        		// the other's value. The method returns 8.
        		m_level = MessageSerializer.Read_Int32(reader);
        		m_point = MessageSerializer.Read_Int32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
