// ------------------------------------------------------------------------------
//  <自动生成>
//      此代码版本： 3.0.0
//      生成日期：12/9/2016 11:57:15 PM
//  </自动生成>
// ------------------------------------------------------------------------------
using System.IO;
using UnityEngine;
using Network;

namespace Network.Messages
{
    /// <summary>
    /// Carries a server-to-client message holding a single unsigned 32-bit value, m_blood, which
    /// Create fills through Deserialize.
    /// </summary>
    public class GS2U_PlayerBlood : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerBlood;
    public uint m_blood;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_PlayerBlood data = new GS2U_PlayerBlood();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_PlayerBlood;
    }

    /// <summary>
    /// Returns the bytes consumed as the stream position change across the one read.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The value is unsigned, so it cannot be negative; its range is 0 to 4294967295.
        		m_blood = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
