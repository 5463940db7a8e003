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
    /// Carries a server-to-client message made of one unsigned 64-bit code and a list of floats.
    /// Create makes an empty instance and fills it with Deserialize, which reads the code first and
    /// the list second, so whoever writes this message must use that same order.
    /// </summary>
    public class GS2U_AllBattleProp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AllBattleProp;
    public ulong m_code;
    public List<float> m_battlePropInfo;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_AllBattleProp data = new GS2U_AllBattleProp();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_AllBattleProp;
    }

    /// <summary>
    /// Returns the bytes consumed as the change in stream position across both reads; for example,
    /// a start at 40 and an end at 60 gives 20.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_code = MessageSerializer.Read_UInt64(reader);
        		m_battlePropInfo = MessageSerializer.ReadList_Single(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
