/*
 * Defines the messages for charge-or-use activities. These are a request naming an activity type,
 * and a reply carrying that type, a name and description, begin and end times, an m_amountInTime
 * value and a list of ChargeOrUseRuleInfo. There is also a request to claim one rule's gift and
 * its acknowledgement. GS2U_GetChargeOrUseGiftAck reads a type byte and a rule byte of the same
 * widths and order as U2GS_GetChargeOrUseGift writes, followed by a success flag. GS2U_IconLight
 * stands apart, carrying an id byte and a Boolean.
 */
using System.IO;
using System.Collections.Generic;

namespace Network
{
  namespace Messages
  {
    public class U2GS_RequestOPActivityConfList : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestOPActivityConfList;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestOPActivityConfList;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // One byte, m_type, is the whole body. GS2U_RequestChargeOrUseListAck starts with a byte
        // m_type of the same width.
        MessageSerializer.Write_Byte(writer, m_type);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public byte m_type;
    }

    // 充值送
    public class ChargeOrUseRuleInfo : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // m_ruleID is one byte, so rule IDs range from 0 to 255.
        MessageSerializer.Write_Byte(writer, m_ruleID);
        MessageSerializer.Write_UInt32(writer, m_diamon);
        // m_itemJson is carried as a string and is not parsed here. Because it is variable-length,
        // the Boolean after it starts at an offset that depends on its encoded size.
        MessageSerializer.Write_String(writer, m_itemJson);
        MessageSerializer.Write_Boolean(writer, m_hasTake);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_ruleID = MessageSerializer.Read_Byte(reader);
        m_diamon = MessageSerializer.Read_UInt32(reader);
        m_itemJson = MessageSerializer.Read_String(reader);
        m_hasTake = MessageSerializer.Read_Boolean(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_ruleID;
      public uint m_diamon;
      public string m_itemJson = string.Empty;
      public bool m_hasTake;
    }

    public class GS2U_RequestChargeOrUseListAck : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_RequestChargeOrUseListAck;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_RequestChargeOrUseListAck ret = new GS2U_RequestChargeOrUseListAck();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_RequestChargeOrUseListAck;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // The type byte is followed by two strings before the three UInt32 fields, so those
        // fields' offsets shift with the lengths of the name and description.
        m_type = MessageSerializer.Read_Byte(reader);
        m_activityName = MessageSerializer.Read_String(reader);
        m_activityDesc = MessageSerializer.Read_String(reader);
        m_beginTime = MessageSerializer.Read_UInt32(reader);
        m_endTime = MessageSerializer.Read_UInt32(reader);
        m_amountInTime = MessageSerializer.Read_UInt32(reader);
        // The rule list comes last and is null until it is assigned here.
        m_ruleInfoList = MessageSerializer.ReadList_ChargeOrUseRuleInfo(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_type;
      public string m_activityName = string.Empty;
      public string m_activityDesc = string.Empty;
      public uint m_beginTime;
      public uint m_endTime;
      public uint m_amountInTime;
      public List<ChargeOrUseRuleInfo> m_ruleInfoList;
    }

    public class U2GS_GetChargeOrUseGift : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_GetChargeOrUseGift;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_GetChargeOrUseGift;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        MessageSerializer.Write_Byte(writer, m_type);
        // The type goes before the rule ID. GS2U_GetChargeOrUseGiftAck reads two bytes in the same
        // order and then a Boolean m_success.
        MessageSerializer.Write_Byte(writer, m_ruleID);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public byte m_type;
      public byte m_ruleID;
    }

    public class GS2U_GetChargeOrUseGiftAck : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_GetChargeOrUseGiftAck;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_GetChargeOrUseGiftAck ret = new GS2U_GetChargeOrUseGiftAck();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_GetChargeOrUseGiftAck;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_type = MessageSerializer.Read_Byte(reader);
        m_ruleID = MessageSerializer.Read_Byte(reader);
        m_success = MessageSerializer.Read_Boolean(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_type;
      public byte m_ruleID;
      public bool m_success;
    }

    public class GS2U_IconLight : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_IconLight;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_IconLight ret = new GS2U_IconLight();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_IconLight;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Two fields, a byte m_id and then a Boolean m_light, read in that order.
        m_id = MessageSerializer.Read_Byte(reader);
        m_light = MessageSerializer.Read_Boolean(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public byte m_id;
      public bool m_light;
    }
  }
}
