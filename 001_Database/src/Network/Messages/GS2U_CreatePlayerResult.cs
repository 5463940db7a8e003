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
    /// Carries a server-to-client result holding a signed error code and a 64-bit role ID; Create
    /// makes an instance and fills it through Deserialize.
    /// </summary>
    public class GS2U_CreatePlayerResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CreatePlayerResult;
    public int m_errorCode;
    public ulong m_roleID;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_CreatePlayerResult data = new GS2U_CreatePlayerResult();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_CreatePlayerResult;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The error code is read before the role ID. GS2U_DeletePlayerResult reads the
        		// same two kinds of value in the reverse order, so the two layouts cannot share
        		// one reader.
        		m_errorCode = MessageSerializer.Read_Int32(reader);
        		m_roleID = MessageSerializer.Read_UInt64(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
