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
    /// Carries a server-to-client heartbeat reply with two unsigned 32-bit values, time and then
    /// version, the same pair in the same order that U2GS_HeartBeat writes.
    /// </summary>
    public class GS2U_HeartBeatAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HeartBeatAck;
    public uint m_time;
    public uint m_version;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_HeartBeatAck data = new GS2U_HeartBeatAck();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_HeartBeatAck;
    }

    /// <summary>
    /// Reads the time before the version and returns the bytes consumed as the difference between
    /// the stream positions before and after.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_time = MessageSerializer.Read_UInt32(reader);
        		m_version = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
