/*
 * Reads a message of four scalar fields followed by two lists, one of CoinConsume and one of
 * ActivityNum, each read by a MessageSerializer list helper. Create makes the instance and fills
 * it through Deserialize; the scalars must be read before the lists because that is their order on
 * the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    public class GS2U_BusinessPlayerInfo : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_BusinessPlayerInfo;
        public byte m_activityType;
        public float m_claimMoney;
        public UInt32 m_claimGold;
        public byte m_claimIsBuy;
        /// <summary>
        /// Null until Deserialize assigns the list returned by the serializer, since it has no
        /// initializer here.
        /// </summary>
        public List<CoinConsume> m_claimConsume;
        public List<ActivityNum> m_claimNum;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_BusinessPlayerInfo obj = new GS2U_BusinessPlayerInfo();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BusinessPlayerInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_activityType = MessageSerializer.Read_Byte(reader);
            m_claimMoney = MessageSerializer.Read_Single(reader);
            m_claimGold = MessageSerializer.Read_UInt32(reader);
            m_claimIsBuy = MessageSerializer.Read_Byte(reader);
            m_claimConsume = MessageSerializer.ReadList_CoinConsume(reader);
            m_claimNum = MessageSerializer.ReadList_ActivityNum(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
