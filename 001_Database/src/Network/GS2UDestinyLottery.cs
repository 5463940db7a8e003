/*
 * Defines the wire layouts of the lottery messages. Types that only override Serialize are written
 * out by this code, while types with a static Create are rebuilt from a BinaryReader by
 * Deserialize. Every Serialize and Deserialize notes the stream position, moves its fields through
 * MessageSerializer in a fixed order, and returns the number of bytes moved as the change in
 * position. GS2U_DestinyStar and GS2U_LotteryResult carry lists of LotteryItem, and
 * GS2U_LotteryNote carries a list of LotteryNote, all read through MessageSerializer's list
 * helpers. Any reader of these bytes has to use the same order and types as the writer.
 */
using System.IO;
using System.Collections.Generic;

namespace Network
{
  namespace Messages
  {
    /// <summary>
    /// Has no body. Serialize takes the position and returns at once, so it writes nothing and
    /// reports 0. The message rests entirely on the MessageType that GetId returns.
    /// </summary>
    public class U2GS_OpenLotteryForm : BaseMessage
    {
      /// <summary>
      /// ID and GetId return the same MessageType. If one is edited without the other, the constant
      /// and the value the instance reports stop agreeing.
      /// </summary>
      public const MessageType ID = MessageType.MSG_U2GS_OpenLotteryForm;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_OpenLotteryForm;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }

    public class LotteryItem : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        // Keeping the start lets the method return the bytes written. If the stream is at 100
        // before and at 140 after the seven writes, it returns 40. The long difference is cast to
        // int.
        long oldPos = writer.BaseStream.Position;
        // The order is roleID, roleName, pondID, onlyID, itemId, itemNumber, isBind. Deserialize
        // reads the same sequence, so moving a line on one side shifts every later field.
        MessageSerializer.Write_UInt64(writer, m_roleID);
        MessageSerializer.Write_String(writer, m_roleName);
        MessageSerializer.Write_UInt32(writer, m_pondID);
        MessageSerializer.Write_UInt32(writer, m_onlyID);
        MessageSerializer.Write_UInt32(writer, m_itemId);
        MessageSerializer.Write_UInt32(writer, m_itemNumber);
        // m_isBind is a byte field written with Write_Byte, not a Boolean.
        MessageSerializer.Write_Byte(writer, m_isBind);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_roleID = MessageSerializer.Read_UInt64(reader);
        // The string sits between fixed-width fields, so where the four UInt32 values and the byte
        // start depends on how many bytes Read_String consumes.
        m_roleName = MessageSerializer.Read_String(reader);
        m_pondID = MessageSerializer.Read_UInt32(reader);
        m_onlyID = MessageSerializer.Read_UInt32(reader);
        m_itemId = MessageSerializer.Read_UInt32(reader);
        m_itemNumber = MessageSerializer.Read_UInt32(reader);
        m_isBind = MessageSerializer.Read_Byte(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public ulong m_roleID;
      /// <summary>
      /// Starts as string.Empty so that an instance written before the name is set does not pass
      /// null to Write_String.
      /// </summary>
      public string m_roleName = string.Empty;
      public uint m_pondID;
      public uint m_onlyID;
      public uint m_itemId;
      public uint m_itemNumber;
      public byte m_isBind;
    }

    public class GS2U_DestinyStar : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_DestinyStar;

      /// <summary>
      /// Builds an instance, fills it from the reader's current position and returns it as
      /// BaseMessage. The byte count from Deserialize is dropped, and the reader is left just past
      /// the fields that were read.
      /// </summary>
      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_DestinyStar ret = new GS2U_DestinyStar();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_DestinyStar;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // The whole body is one list. m_stars has no initializer, so it stays null until this line
        // runs.
        m_stars = MessageSerializer.ReadList_LotteryItem(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<LotteryItem> m_stars;
    }

    public class GS2U_LotteryMoney : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_LotteryMoney;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_LotteryMoney ret = new GS2U_LotteryMoney();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_LotteryMoney;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Two unsigned 64-bit amounts, gold first and then diamond, with nothing between them.
        // Swapping the reads would swap the values without any error.
        m_pondGold = MessageSerializer.Read_UInt64(reader);
        m_pondDiamond = MessageSerializer.Read_UInt64(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public ulong m_pondGold;
      public ulong m_pondDiamond;
    }

    public class LotteryNote : SerializeAble
    {
      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // Unlike LotteryItem, this record has no pondID or onlyID, and a byte m_isServerNote plus
        // a 64-bit m_zbTime follow m_isBind. The two record types are therefore not
        // interchangeable on the wire.
        MessageSerializer.Write_UInt64(writer, m_roleID);
        MessageSerializer.Write_String(writer, m_roleName);
        MessageSerializer.Write_UInt32(writer, m_itemID);
        MessageSerializer.Write_UInt32(writer, m_itemNumber);
        MessageSerializer.Write_Byte(writer, m_isBind);
        MessageSerializer.Write_Byte(writer, m_isServerNote);
        MessageSerializer.Write_UInt64(writer, m_zbTime);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        m_roleID = MessageSerializer.Read_UInt64(reader);
        m_roleName = MessageSerializer.Read_String(reader);
        m_itemID = MessageSerializer.Read_UInt32(reader);
        m_itemNumber = MessageSerializer.Read_UInt32(reader);
        m_isBind = MessageSerializer.Read_Byte(reader);
        m_isServerNote = MessageSerializer.Read_Byte(reader);
        m_zbTime = MessageSerializer.Read_UInt64(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public ulong m_roleID;
      public string m_roleName = string.Empty;
      public uint m_itemID;
      public uint m_itemNumber;
      public byte m_isBind;
      public byte m_isServerNote;
      public ulong m_zbTime;
    }

    public class GS2U_LotteryNote : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_LotteryNote;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_LotteryNote ret = new GS2U_LotteryNote();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_LotteryNote;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Reads a list of LotteryNote. m_notes is null before this assignment.
        m_notes = MessageSerializer.ReadList_LotteryNote(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<LotteryNote> m_notes;
    }

    public class U2GS_RequestLottery : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestLottery;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestLottery;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        // Two Booleans, then one byte. m_number is a byte, so it ranges from 0 to 255.
        MessageSerializer.Write_Boolean(writer, m_isGold);
        MessageSerializer.Write_Boolean(writer, m_isFree);
        MessageSerializer.Write_Byte(writer, m_number);
        return (int)(writer.BaseStream.Position - oldPos);
      }

      public bool m_isGold;
      public bool m_isFree;
      public byte m_number;
    }

    public class GS2U_LotteryResult : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_GS2U_LotteryResult;

      public static BaseMessage Create(BinaryReader s)
      {
        GS2U_LotteryResult ret = new GS2U_LotteryResult();
        ret.Deserialize(s);
        return ret;
      }

      public override MessageType GetId()
      {
        return MessageType.MSG_GS2U_LotteryResult;
      }

      public override int Deserialize(BinaryReader reader)
      {
        long oldPos = reader.BaseStream.Position;
        // Uses the same list type as the body of GS2U_DestinyStar, read with ReadList_LotteryItem
        // into m_item.
        m_item = MessageSerializer.ReadList_LotteryItem(reader);
        return (int)(reader.BaseStream.Position - oldPos);
      }

      public List<LotteryItem> m_item;
    }

    /// <summary>
    /// Another request with no body. Serialize returns 0, and only its MessageType distinguishes
    /// it.
    /// </summary>
    public class U2GS_RequestLotteryResetTime : BaseMessage
    {
      public const MessageType ID = MessageType.MSG_U2GS_RequestLotteryResetTime;

      public override MessageType GetId()
      {
        return MessageType.MSG_U2GS_RequestLotteryResetTime;
      }

      public override int Serialize(BinaryWriter writer)
      {
        long oldPos = writer.BaseStream.Position;
        return (int)(writer.BaseStream.Position - oldPos);
      }
    }
  }
}
