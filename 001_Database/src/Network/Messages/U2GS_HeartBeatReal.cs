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
    /// Sends a client-to-server message with one unsigned 32-bit m_time, unlike U2GS_HeartBeat,
    /// which also sends a version.
    /// </summary>
    public class U2GS_HeartBeatReal : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_HeartBeatReal;
    public uint m_time;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_HeartBeatReal;
    }

    /// <summary>
    /// Returns the bytes written for that single value, taken as the change in stream position.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_time);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
