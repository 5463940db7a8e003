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
    /// Sends a client-to-server message whose body is one unsigned 64-bit role ID.
    /// </summary>
    public class U2GS_SelPlayerEnterGame : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SelPlayerEnterGame;
    public ulong m_roleID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_SelPlayerEnterGame;
    }

    /// <summary>
    /// Writes only m_roleID, so the result is the bytes Write_UInt64 adds.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
