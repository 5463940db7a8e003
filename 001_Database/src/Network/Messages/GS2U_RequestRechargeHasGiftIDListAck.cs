/*
 * Decodes the recharge gift reply: Create reads the list of gift settings and then the list of
 * taken ids.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The recharge gift settings and the ids of those the player has already taken.
    /// </summary>
    public class GS2U_RequestRechargeHasGiftIDListAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestRechargeHasGiftIDListAck;
    public List<RechargeDoubleConf> m_confIDList;
    public List<uint> m_takenIDList;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_RequestRechargeHasGiftIDListAck data = new GS2U_RequestRechargeHasGiftIDListAck();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_RequestRechargeHasGiftIDListAck;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_confIDList = MessageSerializer.ReadList_RechargeDoubleConf(reader);
        		// ReadList_UInt32 gives null, not an empty list, when the count is 0 or less. A
        		// player who has taken nothing therefore gets null here, and callers must check
        		// for it before iterating.
        		m_takenIDList = MessageSerializer.ReadList_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
