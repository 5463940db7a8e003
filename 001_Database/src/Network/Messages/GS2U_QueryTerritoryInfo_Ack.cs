/*
 * Decodes the territory status reply. Create reads two lists of varying length, territories and
 * then pets, followed by a one-byte flag that says whether to open the panel.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// The player's territories being explored, the pets and what they do, and whether to open the
    /// territory panel.
    /// </summary>
    public class GS2U_QueryTerritoryInfo_Ack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_QueryTerritoryInfo_Ack;
    public List<TerritoryInfo> m_listTerritory;
    public List<PetTerritoryInfo> m_listPet;
    public bool m_isOpenPanel;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_QueryTerritoryInfo_Ack data = new GS2U_QueryTerritoryInfo_Ack();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_QueryTerritoryInfo_Ack;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_listTerritory = MessageSerializer.ReadList_TerritoryInfo(reader);
        		m_listPet = MessageSerializer.ReadList_PetTerritoryInfo(reader);
        		// The flag comes after both lists, so it is read correctly only if each list
        		// reader consumes exactly its own bytes.
        		m_isOpenPanel = MessageSerializer.Read_Boolean(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
