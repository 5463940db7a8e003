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
    /// Carries a server-to-client message with one unsigned 64-bit m_goddessCode.
    /// U2GS_RequestGoddessCode, under its own message type, sends an empty body.
    /// </summary>
    public class GS2U_RequestGoddessCodeAck : BaseMessage
    {
        /// <summary>
        /// ID must equal the value GetId returns.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_RequestGoddessCodeAck;
    public ulong m_goddessCode;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_RequestGoddessCodeAck data = new GS2U_RequestGoddessCodeAck();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_RequestGoddessCodeAck;
    }

    /// <summary>
    /// Reads only the code, so the returned count is whatever Read_UInt64 consumes.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_goddessCode = MessageSerializer.Read_UInt64(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
