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
    /// Carries a server-to-client outcome as one signed 32-bit m_result, built by Create through
    /// Deserialize. Its layout matches GS2U_LoginResult, and only the message type tells the two
    /// apart.
    /// </summary>
    public class GS2U_SelPlayerResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SelPlayerResult;
    public int m_result;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_SelPlayerResult data = new GS2U_SelPlayerResult();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_SelPlayerResult;
    }

    /// <summary>
    /// Returns the bytes consumed, measured from the stream position before and after the single
    /// read.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_result = MessageSerializer.Read_Int32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
