/*
 * Declares ActivitySuccessItem, a three-field record used as a list element, and
 * GS2U_RechargeSuccess, a message that reads four scalars and then two lists: CoinConsume records
 * and ActivitySuccessItem records. Create builds the message through Deserialize, which hands both
 * list reads to MessageSerializer helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// One byte m_index followed by a 32-bit m_itemID and a 32-bit m_num; Serialize and Deserialize
    /// mirror each other, so editing one needs the same edit in the other.
    /// </summary>
    public class ActivitySuccessItem : SerializeAble
    {
        /// <summary>
        /// A byte, so index values range from 0 to 255.
        /// </summary>
        public byte m_index;
        public UInt32 m_itemID;
        public UInt32 m_num;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_index);
            MessageSerializer.Write_UInt32(writer, m_itemID);
            MessageSerializer.Write_UInt32(writer, m_num);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_index = MessageSerializer.Read_Byte(reader);
            m_itemID = MessageSerializer.Read_UInt32(reader);
            m_num = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    public class GS2U_RechargeSuccess : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_RechargeSuccess;
        public UInt32 m_id;
        public byte m_activityType;
        public UInt32 m_claimGold;
        /// <summary>
        /// Read after m_claimGold here, the reverse of the money-then-gold order used in Business
        /// and GS2U_BusinessPlayerInfo, so the read order must follow this message and not those.
        /// </summary>
        public float m_claimMoney;
        public List<CoinConsume> m_coins;
        public List<ActivitySuccessItem> m_items;

        public new static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_RechargeSuccess obj = new GS2U_RechargeSuccess();
            obj.Deserialize(s);
            return obj;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RechargeSuccess;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_activityType = MessageSerializer.Read_Byte(reader);
            m_claimGold = MessageSerializer.Read_UInt32(reader);
            m_claimMoney = MessageSerializer.Read_Single(reader);
            m_coins = MessageSerializer.ReadList_CoinConsume(reader);
            m_items = MessageSerializer.ReadList_ActivitySuccessItem(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
