// ------------------------------------------------------------------------------
//  <自动生成>
//      此代码版本： 3.0.0
//      生成日期：12/9/2016 11:57:15 PM
//  </自动生成>
// ------------------------------------------------------------------------------
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Network;

namespace Network.Messages
{
    /// <summary>
    /// Sends a client-to-server message with a signed-byte object type followed by a list of
    /// unsigned 64-bit codes, written through WriteList_UInt64.
    /// </summary>
    public class U2GS_RequestObjInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestObjInfo;
    public sbyte m_obj_type;
    /// <summary>
    /// Has no initializer, so it is null until a caller assigns it.
    /// </summary>
    public List<ulong> m_codes;
    public override MessageType GetId()
    {
    		return MessageType.MSG_U2GS_RequestObjInfo;
    }

    /// <summary>
    /// Writes the type before the list, and the returned count covers both.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_SByte(writer,m_obj_type);
        		MessageSerializer.WriteList_UInt64(writer,m_codes);
		return (int)(writer.BaseStream.Position - startPosition);
    }
}

}
