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
    /// Carries a server-to-client message with a string, m_selrifenOrderID, followed by a float,
    /// m_moneyNun; Create builds it through Deserialize.
    /// </summary>
    public class GS2U_RequestRechargeAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestRechargeAck;
    /// <summary>
    /// Starts as string.Empty so the field is non-null before Deserialize runs and overwrites it.
    /// </summary>
    public string m_selrifenOrderID = string.Empty;
    public float m_moneyNun;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_RequestRechargeAck data = new GS2U_RequestRechargeAck();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_RequestRechargeAck;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// The string is read first. Its length is whatever Read_String consumes, so the
        		// float's position in the stream depends on it.
        		m_selrifenOrderID = MessageSerializer.Read_String(reader);
        		m_moneyNun = MessageSerializer.Read_Single(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
