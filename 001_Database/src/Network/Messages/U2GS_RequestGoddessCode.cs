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
    /// Sends a client-to-server message with no body. GS2U_RequestGoddessCodeAck is a separate type
    /// that carries a 64-bit code.
    /// </summary>
    public class U2GS_RequestGoddessCode : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestGoddessCode;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestGoddessCode;
    }

    /// <summary>
    /// Writes no bytes, so the method returns 0.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
