/*
 * Defines the escort result message and the two record types used in its lists. GS2U_EscortResult
 * is built by Create, which calls Deserialize to read a 16-bit escort type, an end-reason byte and
 * a success flag. It then reads a list of EscortResultReward and a list of EscortPlunderMoney
 * through MessageSerializer list helpers. Both record types implement Serialize and Deserialize
 * with the same field order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network
{
  namespace Messages
  {
    public class EscortResultReward : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        MessageSerializer.Write_Byte(writer, m_moneyType);
        MessageSerializer.Write_UInt32(writer, m_money);
        // The fields go money type, money, perValue. Both numbers are unsigned 32-bit, so neither
        // can carry a negative amount.
        MessageSerializer.Write_UInt32(writer, m_perValue);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_moneyType = MessageSerializer.Read_Byte(reader);
        m_money = MessageSerializer.Read_UInt32(reader);
        m_perValue = MessageSerializer.Read_UInt32(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_moneyType;
      public uint m_money;
      public uint m_perValue;
    }

    public class EscortPlunderMoney : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        MessageSerializer.Write_String(writer, m_roleName);
        // m_plunderMoney is a signed 64-bit value, unlike the unsigned UInt32 m_money in
        // EscortResultReward. It can hold negative amounts, and the two need different read and
        // write helpers.
        MessageSerializer.Write_Int64(writer, m_plunderMoney);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_roleName = MessageSerializer.Read_String(reader);
        m_plunderMoney = MessageSerializer.Read_Int64(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public string m_roleName = string.Empty;
      public long m_plunderMoney;
    }

    // 护送结果
    public class GS2U_EscortResult : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_EscortResult;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_EscortResult ret = new GS2U_EscortResult();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_EscortResult;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_escortType = MessageSerializer.Read_UInt16(reader);
        m_endReason = MessageSerializer.Read_Byte(reader);
        m_isSuccess = MessageSerializer.Read_Boolean(reader);
        // The rewards list comes before the plunder list. Both lists are null until this method
        // assigns them.
        m_rewards = MessageSerializer.ReadList_EscortResultReward(reader);
        m_plunder = MessageSerializer.ReadList_EscortPlunderMoney(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public ushort m_escortType;
      public byte m_endReason;
      public bool m_isSuccess;
      public List<EscortResultReward> m_rewards;
      public List<EscortPlunderMoney> m_plunder;
    }
  }
}
