/*
 * Decodes a territory battle countdown from a binary stream. Create builds an instance and runs
 * Deserialize, which fills the state and then the seconds left and returns how many bytes it read.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The countdown of a territory battle: its state (2 starting, 3 fighting, 4 over) and the
    /// seconds left in it.
    /// </summary>
    public class GS2U_TerritoryBattle_Tick_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TerritoryBattle_Tick_Sync;
    public byte m_state;
    public uint m_time;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TerritoryBattle_Tick_Sync data = new GS2U_TerritoryBattle_Tick_Sync();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_TerritoryBattle_Tick_Sync;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The fields carry no tags, so the state has to be read before the time to match
        		// the sender's order.
        		m_state = MessageSerializer.Read_Byte(reader);
        		m_time = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
