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
    /// Sends a client-to-server heartbeat with two unsigned 32-bit values, time and then version,
    /// the same pair that GS2U_HeartBeatAck reads.
    /// </summary>
    public class U2GS_HeartBeat : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_HeartBeat;
    public uint m_time;
    public uint m_version;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_HeartBeat;
    }

    /// <summary>
    /// Writes the time before the version. Changing this order would no longer match the order
    /// GS2U_HeartBeatAck reads.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt32(writer,m_time);
        		MessageSerializer.Write_UInt32(writer,m_version);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
