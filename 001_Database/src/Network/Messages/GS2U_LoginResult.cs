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
    /// Carries a server-to-client login outcome as one signed 32-bit value; Create makes an
    /// instance and fills it with Deserialize.
    /// </summary>
    public class GS2U_LoginResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LoginResult;
    public int m_result;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_LoginResult data = new GS2U_LoginResult();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_LoginResult;
    }

    /// <summary>
    /// Reads only m_result. This class attaches no meaning to particular values, so the returned
    /// count covers just that one field.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_result = MessageSerializer.Read_Int32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
