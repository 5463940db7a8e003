/*
 * Decodes the server's reply that a territory search failed. Create makes an empty message and has
 * Deserialize fill it from the stream, and GetId reports the same type as the ID constant.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The search for a territory to raid failed; the error code names why.
    /// </summary>
    public class GS2U_FindTerritoryFailed_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FindTerritoryFailed_Ack;
    public uint m_errorCode;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_FindTerritoryFailed_Ack data = new GS2U_FindTerritoryFailed_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_FindTerritoryFailed_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_errorCode = MessageSerializer.Read_UInt32(reader);
		// The size comes from the stream position, so it is 4 here, the width of the error code.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
