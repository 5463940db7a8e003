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
    /// Carries a server-to-client result with a 64-bit role ID and a signed error code, built by
    /// Create, which runs Deserialize on a fresh instance.
    /// </summary>
    public class GS2U_DeletePlayerResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeletePlayerResult;
    public ulong m_roleID;
    public int m_errorCode;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_DeletePlayerResult data = new GS2U_DeletePlayerResult();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_DeletePlayerResult;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The role ID comes before the error code here, the opposite of
        		// GS2U_CreatePlayerResult. Swapping these two reads would misread both fields.
        		m_roleID = MessageSerializer.Read_UInt64(reader);
        		m_errorCode = MessageSerializer.Read_Int32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
