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
    /// Sends a client-to-server message with an empty body, so its message type is its only
    /// content.
    /// </summary>
    public class U2GS_LoadedMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LoadedMap;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_LoadedMap;
    }

    /// <summary>
    /// Nothing is written, so the start and end positions are equal and the result is 0.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
