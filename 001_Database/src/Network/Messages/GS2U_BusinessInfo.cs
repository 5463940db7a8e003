/*
 * Declares three records that messages embed: Business, a long flat record, and the small pairs
 * CoinConsume and ActivityNum. Each type writes its fields with Serialize and reads them back with
 * Deserialize in one fixed order, and both methods return the bytes moved, measured by stream
 * position. None has a message ID of its own; GS2U_BusinessInfo reads lists of Business,
 * GS2U_BusinessPlayerInfo reads lists of CoinConsume and ActivityNum, and GS2U_RechargeSuccess
 * reads a CoinConsume list, all through MessageSerializer list helpers. The rule to keep is that
 * Serialize and Deserialize stay in step: a field changed in one and not the other misaligns every
 * field after it.
 */
using System;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A flat record of 42 fields with no nested lists, twenty of them m_itemN/m_numN pairs kept as
    /// separate fields, so the number of slots is fixed by the layout and cannot grow without
    /// changing both methods.
    /// </summary>
    public class Business : SerializeAble
    {
        public UInt32 m_id;
        /// <summary>
        /// The four strings start empty so a freshly made Business holds a string in each before
        /// any Deserialize call.
        /// </summary>
        public string m_platformItemID = string.Empty;
        public string m_name = string.Empty;
        public string m_des = string.Empty;
        public string m_pic = string.Empty;
        public byte m_picType;
        public byte m_activityType;
        public byte m_resetClaimNumType;
        public byte m_label;
        /// <summary>
        /// The record's only float; it is written with Write_Single and read with Read_Single,
        /// while its neighbour m_claimGold is an unsigned integer.
        /// </summary>
        public float m_claimMoney;
        public UInt32 m_claimGold;
        public byte m_claimConsumeType;
        public UInt32 m_claimConsume;
        public UInt32 m_claimNum;
        public byte m_claimIsBuy;
        public byte m_claimVip;
        /// <summary>
        /// The record's only 16-bit field, paired with Write_UInt16 and Read_UInt16; using a call
        /// of another width here would misalign every later field.
        /// </summary>
        public UInt16 m_claimLevel;
        public byte m_rewardCoinType;
        public UInt32 m_rewardCoinNum;
        public UInt32 m_rewardPackageID;
        /// <summary>
        /// Ten fixed slots, each m_itemN followed by its m_numN; every slot is written and read
        /// whatever its value, so an unused slot still takes its place on the stream.
        /// </summary>
        public UInt32 m_item1;
        public UInt32 m_num1;
        public UInt32 m_item2;
        public UInt32 m_num2;
        public UInt32 m_item3;
        public UInt32 m_num3;
        public UInt32 m_item4;
        public UInt32 m_num4;
        public UInt32 m_item5;
        public UInt32 m_num5;
        public UInt32 m_item6;
        public UInt32 m_num6;
        public UInt32 m_item7;
        public UInt32 m_num7;
        public UInt32 m_item8;
        public UInt32 m_num8;
        public UInt32 m_item9;
        public UInt32 m_num9;
        public UInt32 m_item10;
        public UInt32 m_num10;
        public UInt32 m_startTime;
        public UInt32 m_endTime;

        public override int Serialize(BinaryWriter writer)
        {
            // The start position is kept so the method can return how many bytes it wrote.
            long oldPos = writer.BaseStream.Position;
            // This write order is the layout on the stream, and Deserialize must follow it line
            // for line: id, four strings, four bytes, the float, then the claim, reward and slot
            // fields, ending with the two times.
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_String(writer, m_platformItemID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_des);
            MessageSerializer.Write_String(writer, m_pic);
            MessageSerializer.Write_Byte(writer, m_picType);
            MessageSerializer.Write_Byte(writer, m_activityType);
            MessageSerializer.Write_Byte(writer, m_resetClaimNumType);
            MessageSerializer.Write_Byte(writer, m_label);
            MessageSerializer.Write_Single(writer, m_claimMoney);
            MessageSerializer.Write_UInt32(writer, m_claimGold);
            MessageSerializer.Write_Byte(writer, m_claimConsumeType);
            MessageSerializer.Write_UInt32(writer, m_claimConsume);
            MessageSerializer.Write_UInt32(writer, m_claimNum);
            MessageSerializer.Write_Byte(writer, m_claimIsBuy);
            MessageSerializer.Write_Byte(writer, m_claimVip);
            MessageSerializer.Write_UInt16(writer, m_claimLevel);
            MessageSerializer.Write_Byte(writer, m_rewardCoinType);
            MessageSerializer.Write_UInt32(writer, m_rewardCoinNum);
            MessageSerializer.Write_UInt32(writer, m_rewardPackageID);
            MessageSerializer.Write_UInt32(writer, m_item1);
            MessageSerializer.Write_UInt32(writer, m_num1);
            MessageSerializer.Write_UInt32(writer, m_item2);
            MessageSerializer.Write_UInt32(writer, m_num2);
            MessageSerializer.Write_UInt32(writer, m_item3);
            MessageSerializer.Write_UInt32(writer, m_num3);
            MessageSerializer.Write_UInt32(writer, m_item4);
            MessageSerializer.Write_UInt32(writer, m_num4);
            MessageSerializer.Write_UInt32(writer, m_item5);
            MessageSerializer.Write_UInt32(writer, m_num5);
            MessageSerializer.Write_UInt32(writer, m_item6);
            MessageSerializer.Write_UInt32(writer, m_num6);
            MessageSerializer.Write_UInt32(writer, m_item7);
            MessageSerializer.Write_UInt32(writer, m_num7);
            MessageSerializer.Write_UInt32(writer, m_item8);
            MessageSerializer.Write_UInt32(writer, m_num8);
            MessageSerializer.Write_UInt32(writer, m_item9);
            MessageSerializer.Write_UInt32(writer, m_num9);
            MessageSerializer.Write_UInt32(writer, m_item10);
            MessageSerializer.Write_UInt32(writer, m_num10);
            MessageSerializer.Write_UInt32(writer, m_startTime);
            MessageSerializer.Write_UInt32(writer, m_endTime);
            // For example, if Position moves from 40 to 160, the method returns 120.
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            // Reads in the same order Serialize writes; if the two sequences differed, every field
            // after the first mismatch would take bytes meant for another.
            long oldPos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt32(reader);
            m_platformItemID = MessageSerializer.Read_String(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_des = MessageSerializer.Read_String(reader);
            m_pic = MessageSerializer.Read_String(reader);
            m_picType = MessageSerializer.Read_Byte(reader);
            m_activityType = MessageSerializer.Read_Byte(reader);
            m_resetClaimNumType = MessageSerializer.Read_Byte(reader);
            m_label = MessageSerializer.Read_Byte(reader);
            m_claimMoney = MessageSerializer.Read_Single(reader);
            m_claimGold = MessageSerializer.Read_UInt32(reader);
            m_claimConsumeType = MessageSerializer.Read_Byte(reader);
            m_claimConsume = MessageSerializer.Read_UInt32(reader);
            m_claimNum = MessageSerializer.Read_UInt32(reader);
            m_claimIsBuy = MessageSerializer.Read_Byte(reader);
            m_claimVip = MessageSerializer.Read_Byte(reader);
            m_claimLevel = MessageSerializer.Read_UInt16(reader);
            m_rewardCoinType = MessageSerializer.Read_Byte(reader);
            m_rewardCoinNum = MessageSerializer.Read_UInt32(reader);
            m_rewardPackageID = MessageSerializer.Read_UInt32(reader);
            m_item1 = MessageSerializer.Read_UInt32(reader);
            m_num1 = MessageSerializer.Read_UInt32(reader);
            m_item2 = MessageSerializer.Read_UInt32(reader);
            m_num2 = MessageSerializer.Read_UInt32(reader);
            m_item3 = MessageSerializer.Read_UInt32(reader);
            m_num3 = MessageSerializer.Read_UInt32(reader);
            m_item4 = MessageSerializer.Read_UInt32(reader);
            m_num4 = MessageSerializer.Read_UInt32(reader);
            m_item5 = MessageSerializer.Read_UInt32(reader);
            m_num5 = MessageSerializer.Read_UInt32(reader);
            m_item6 = MessageSerializer.Read_UInt32(reader);
            m_num6 = MessageSerializer.Read_UInt32(reader);
            m_item7 = MessageSerializer.Read_UInt32(reader);
            m_num7 = MessageSerializer.Read_UInt32(reader);
            m_item8 = MessageSerializer.Read_UInt32(reader);
            m_num8 = MessageSerializer.Read_UInt32(reader);
            m_item9 = MessageSerializer.Read_UInt32(reader);
            m_num9 = MessageSerializer.Read_UInt32(reader);
            m_item10 = MessageSerializer.Read_UInt32(reader);
            m_num10 = MessageSerializer.Read_UInt32(reader);
            m_startTime = MessageSerializer.Read_UInt32(reader);
            m_endTime = MessageSerializer.Read_UInt32(reader);
            // The return value is the position delta, so callers can see how much of the stream
            // this one record used.
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// An m_coinType byte paired with a 32-bit m_value; lists of these appear in
    /// GS2U_BusinessPlayerInfo as m_claimConsume and in GS2U_RechargeSuccess as m_coins.
    /// </summary>
    public class CoinConsume : SerializeAble
    {
        public byte m_coinType;
        public UInt32 m_value;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            // The type byte goes first in both methods, and Deserialize reads it back from the
            // same place.
            MessageSerializer.Write_Byte(writer, m_coinType);
            MessageSerializer.Write_UInt32(writer, m_value);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            m_coinType = MessageSerializer.Read_Byte(reader);
            m_value = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }

    /// <summary>
    /// Two unsigned 32-bit fields, m_id then m_claimNum; GS2U_BusinessPlayerInfo reads a list of
    /// these into its own m_claimNum field.
    /// </summary>
    public class ActivityNum : SerializeAble
    {
        public UInt32 m_id;
        public UInt32 m_claimNum;

        public override int Serialize(BinaryWriter writer)
        {
            long oldPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_UInt32(writer, m_claimNum);
            return (int)(writer.BaseStream.Position - oldPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long oldPos = reader.BaseStream.Position;
            // Same order as Serialize above, so a written ActivityNum reads back into the same
            // fields.
            m_id = MessageSerializer.Read_UInt32(reader);
            m_claimNum = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - oldPos);
        }
    }
}
