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
    /// Declares a daily-count record of three unsigned 32-bit values and a server-to-client message
    /// that reads a list of them through ReadList_PlayerDailyCount. PlayerDailyCount writes and
    /// reads type, ID and value in that order, and each method returns the bytes it moved. The
    /// message has no other field, so its body is just the list.
    /// </summary>
    public class PlayerDailyCount : SerializeAble
    {
    public uint m_dailyType;
    public uint m_dailyID;
    public uint m_dailyValue;
    /// <summary>
    /// The write order is type, ID, value, and the Deserialize below must stay in step with it.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_dailyType);
        		MessageSerializer.Write_UInt32(writer,m_dailyID);
        		MessageSerializer.Write_UInt32(writer,m_dailyValue);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_dailyType = MessageSerializer.Read_UInt32(reader);
        		m_dailyID = MessageSerializer.Read_UInt32(reader);
        		m_dailyValue = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
    /// <summary>
    /// m_playerDailyCountList has no initializer, so it is null until Deserialize assigns it.
    /// </summary>
    public class GS2U_SendPlayerDailyCountList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendPlayerDailyCountList;
    public List<PlayerDailyCount> m_playerDailyCountList;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_SendPlayerDailyCountList data = new GS2U_SendPlayerDailyCountList();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_SendPlayerDailyCountList;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The list is the whole body, so the returned count covers only its encoding.
        		m_playerDailyCountList = MessageSerializer.ReadList_PlayerDailyCount(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
