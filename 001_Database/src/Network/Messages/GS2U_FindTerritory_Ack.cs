/*
 * Decodes a server reply describing a territory found for a raid. Create makes an empty instance
 * and fills it through Deserialize, which reads the owner's role ID, name, search count, territory
 * details and pet list in that order. Deserialize returns the number of bytes it consumed.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// A pet territory found to raid: its owner, how many searches were made so far, the territory
    /// and the pets guarding it.
    /// </summary>
    public class GS2U_FindTerritory_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FindTerritory_Ack;
    public ulong m_roleID;
    public string m_roleName = string.Empty;
    public uint m_count;
    public TerritoryInfo m_info;
    public List<PetTerritoryInfo> m_listInfo;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_FindTerritory_Ack data = new GS2U_FindTerritory_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_FindTerritory_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_roleID = MessageSerializer.Read_UInt64(reader);
        		m_roleName = MessageSerializer.Read_String(reader);
        		m_count = MessageSerializer.Read_UInt32(reader);
        		m_info = MessageSerializer.Read_TerritoryInfo(reader);
        		m_listInfo = MessageSerializer.ReadList_PetTerritoryInfo(reader);
		// The byte count is the change in stream position, so the stream must support Position;
		// starting at 10 and ending at 58 gives 48.
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
