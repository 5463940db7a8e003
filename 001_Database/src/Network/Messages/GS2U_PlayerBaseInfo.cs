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
    /// Defines a role's base-information record and the message that delivers it. MoneyInit pairs a
    /// money-type byte with a 32-bit value. RoleBaseInfo writes and reads 28 fields in one fixed
    /// order, ending with three lists of MoneyInit, visibleEquip and refineLevel records.
    /// GS2U_PlayerBaseInfo wraps a single RoleBaseInfo read through Read_RoleBaseInfo. Every
    /// Serialize and Deserialize returns the bytes it moved, and each Serialize must match its
    /// Deserialize field for field.
    /// </summary>
    public class MoneyInit : SerializeAble
    {
    public byte m_moneyType;
    public uint m_value;
    /// <summary>
    /// Writes the money type before the value; Deserialize mirrors this order, so the two methods
    /// must change together.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_Byte(writer,m_moneyType);
        		MessageSerializer.Write_UInt32(writer,m_value);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_moneyType = MessageSerializer.Read_Byte(reader);
        		m_value = MessageSerializer.Read_UInt32(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}
}

namespace Network.Messages
{
    /// <summary>
    /// Every field goes on the wire, so adding a field means adding a write in Serialize and a read
    /// in Deserialize at the same position, or every later field shifts.
    /// </summary>
    public class RoleBaseInfo : SerializeAble
    {
    public ulong m_code;
    public ulong m_roleID;
    /// <summary>
    /// The three strings start as string.Empty rather than null, so a new instance already holds
    /// non-null text; Deserialize replaces them.
    /// </summary>
    public string m_name = string.Empty;
    public string m_servername = string.Empty;
    public string m_myServerName = string.Empty;
    public bool m_isInCross;
    public float m_x;
    public float m_y;
    public uint m_head;
    public short m_level;
    public sbyte m_camp;
    public uint m_career;
    public sbyte m_race;
    public sbyte m_sex;
    public sbyte m_vip;
    /// <summary>
    /// Held as a byte, so its range is 0 to 255.
    /// </summary>
    public byte m_hp_per;
    public uint m_exp;
    public uint m_maxExp;
    public uint m_cur_hp;
    public uint m_max_hp;
    public uint m_mp;
    public ushort m_mountID;
    public ulong m_otherCode;
    public byte m_pkMode;
    public ushort m_maxCourage;		//最大善恶值
    /// <summary>
    /// Unlike the strings, the three list fields have no initializer and stay null until they are
    /// assigned or filled by Deserialize.
    /// </summary>
    public List<MoneyInit> m_moneys;
    public List<visibleEquip> m_visible_equips;		//可见装备
    public List<refineLevel> m_refine_levels;			//锻造等级
    /// <summary>
    /// Writes all 28 fields in declaration order, with the scalars and strings first and the three
    /// lists last. The returned count is the end position minus the start, so 200 minus 120 gives
    /// 80.
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
    		long startPosition = writer.BaseStream.Position;
        		MessageSerializer.Write_UInt64(writer,m_code);
        		MessageSerializer.Write_UInt64(writer,m_roleID);
        		MessageSerializer.Write_String(writer,m_name);
        		MessageSerializer.Write_String(writer,m_servername);
        		MessageSerializer.Write_String(writer,m_myServerName);
        		MessageSerializer.Write_Boolean(writer,m_isInCross);
        		MessageSerializer.Write_Single(writer,m_x);
        		MessageSerializer.Write_Single(writer,m_y);
        		MessageSerializer.Write_UInt32(writer,m_head);
        		MessageSerializer.Write_Int16(writer,m_level);
        		MessageSerializer.Write_SByte(writer,m_camp);
        		MessageSerializer.Write_UInt32(writer,m_career);
        		MessageSerializer.Write_SByte(writer,m_race);
        		MessageSerializer.Write_SByte(writer,m_sex);
        		MessageSerializer.Write_SByte(writer,m_vip);
        		MessageSerializer.Write_Byte(writer,m_hp_per);
        		MessageSerializer.Write_UInt32(writer,m_exp);
        		MessageSerializer.Write_UInt32(writer,m_maxExp);
        		MessageSerializer.Write_UInt32(writer,m_cur_hp);
        		MessageSerializer.Write_UInt32(writer,m_max_hp);
        		MessageSerializer.Write_UInt32(writer,m_mp);
        		MessageSerializer.Write_UInt16(writer,m_mountID);
        		MessageSerializer.Write_UInt64(writer,m_otherCode);
        		MessageSerializer.Write_Byte(writer,m_pkMode);
        		MessageSerializer.Write_UInt16(writer,m_maxCourage);
        		// The lists are written in the order moneys, visible equips, refine levels;
        		// Deserialize reads them in that same order.
        		MessageSerializer.WriteList_MoneyInit(writer,m_moneys);
        		MessageSerializer.WriteList_visibleEquip(writer,m_visible_equips);
        		MessageSerializer.WriteList_refineLevel(writer,m_refine_levels);
		return (int)(writer.BaseStream.Position - startPosition);
    }

    /// <summary>
    /// Reads the same 28 fields in the order Serialize writes them, which keeps the two methods a
    /// matched pair.
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		m_code = MessageSerializer.Read_UInt64(reader);
        		m_roleID = MessageSerializer.Read_UInt64(reader);
        		m_name = MessageSerializer.Read_String(reader);
        		m_servername = MessageSerializer.Read_String(reader);
        		m_myServerName = MessageSerializer.Read_String(reader);
        		m_isInCross = MessageSerializer.Read_Boolean(reader);
        		m_x = MessageSerializer.Read_Single(reader);
        		m_y = MessageSerializer.Read_Single(reader);
        		m_head = MessageSerializer.Read_UInt32(reader);
        		m_level = MessageSerializer.Read_Int16(reader);
        		m_camp = MessageSerializer.Read_SByte(reader);
        		m_career = MessageSerializer.Read_UInt32(reader);
        		m_race = MessageSerializer.Read_SByte(reader);
        		m_sex = MessageSerializer.Read_SByte(reader);
        		m_vip = MessageSerializer.Read_SByte(reader);
        		m_hp_per = MessageSerializer.Read_Byte(reader);
        		m_exp = MessageSerializer.Read_UInt32(reader);
        		m_maxExp = MessageSerializer.Read_UInt32(reader);
        		m_cur_hp = MessageSerializer.Read_UInt32(reader);
        		m_max_hp = MessageSerializer.Read_UInt32(reader);
        		m_mp = MessageSerializer.Read_UInt32(reader);
        		m_mountID = MessageSerializer.Read_UInt16(reader);
        		m_otherCode = MessageSerializer.Read_UInt64(reader);
        		m_pkMode = MessageSerializer.Read_Byte(reader);
        		m_maxCourage = MessageSerializer.Read_UInt16(reader);
        		m_moneys = MessageSerializer.ReadList_MoneyInit(reader);
        		m_visible_equips = MessageSerializer.ReadList_visibleEquip(reader);
        		m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}

namespace Network.Messages
{
    /// <summary>
    /// Wraps one RoleBaseInfo, which is the message's entire content.
    /// </summary>
    public class GS2U_PlayerBaseInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerBaseInfo;
    public RoleBaseInfo m_baseInfo;
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_PlayerBaseInfo data = new GS2U_PlayerBaseInfo();
        data.Deserialize(s);
        return data;
    }

    public override MessageType GetId()
    {
    		return MessageType.MSG_GS2U_PlayerBaseInfo;
    }

    public override int Deserialize(BinaryReader reader)
    {
    		long startPosition = reader.BaseStream.Position;
        		// Passes the whole record to Read_RoleBaseInfo, so the returned count covers all
        		// 28 RoleBaseInfo fields.
        		m_baseInfo = MessageSerializer.Read_RoleBaseInfo(reader);
		return (int)(reader.BaseStream.Position - startPosition);
    }
}

}
