/*
 * Decodes the reel count update: Create reads it through Deserialize.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The new count of pet battle reels.
    /// </summary>
    public class GS2U_UpdateReel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateReel;
    public byte m_reel;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_UpdateReel data = new GS2U_UpdateReel();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_UpdateReel;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The count is a single byte, so it ranges from 0 to 255 and the method returns 1.
        		m_reel = MessageSerializer.Read_Byte(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
