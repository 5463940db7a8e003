// ------------------------------------------------------------------------------
//  <自动生成>
//      此代码版本： 3.0.0
//      生成日期：12/9/2016 11:57:15 PM
//  </自动生成>
// ------------------------------------------------------------------------------
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Network;

namespace Network.Messages
{
    /// <summary>
    /// Declares two small records and the GS2U_UserPlayerList message. visibleEquip holds an equip
    /// ID and a quality byte, and refineLevel holds a type byte and a level byte. Both write and
    /// read their fields in declaration order and return the bytes moved, and RoleBaseInfo reads
    /// lists of them. The message reads a signed 32-bit m_unlockNewRace and then a list of
    /// UserPlayerData records.
    /// </summary>
    public class visibleEquip : SerializeAble
    {
    public uint m_equipID;
    public byte m_quality;
    /// <summary>
    /// The equip ID goes before the quality, and Deserialize reads them in the same order.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_equipID);
        		MessageSerializer.Write_Byte(writer,m_quality);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_equipID = MessageSerializer.Read_UInt32(reader);
        		m_quality = MessageSerializer.Read_Byte(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
    public class refineLevel : SerializeAble
    {
    public byte m_type;
    public byte m_level;
    /// <summary>
    /// Both fields are bytes, so type and level each range from 0 to 255.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Byte(writer,m_type);
        		MessageSerializer.Write_Byte(writer,m_level);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_type = MessageSerializer.Read_Byte(reader);
        		m_level = MessageSerializer.Read_Byte(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
    /// <summary>
    /// m_info stays null until Deserialize fills it from ReadList_UserPlayerData.
    /// </summary>
    public class GS2U_UserPlayerList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UserPlayerList;
    public int m_unlockNewRace;
    public List<UserPlayerData> m_info;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_UserPlayerList data = new GS2U_UserPlayerList();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_UserPlayerList;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The 32-bit value comes first and the list second, so a sender must write them in
        		// this order.
        		m_unlockNewRace = MessageSerializer.Read_Int32(reader);
        		m_info = MessageSerializer.ReadList_UserPlayerData(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
