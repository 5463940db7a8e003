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
    /// Sends a client-to-server message carrying one unsigned 64-bit role ID, the same form that
    /// GS2U_DeletePlayerResult reads first.
    /// </summary>
    public class U2GS_RequestDeletePlayer : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestDeletePlayer;
    public ulong m_roleID;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestDeletePlayer;
    }

    /// <summary>
    /// The role ID is the whole body, so the returned count is the bytes Write_UInt64 adds.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_roleID);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
