/*
 * Holds the buff-info exchange and the result message: an empty outgoing request, an incoming
 * reply of three 64-bit config ids, and a long incoming result read field by field. Both incoming
 * messages are built by static Create factories that call Deserialize and return the instance as
 * BaseMessage. The result's Deserialize order is the only description of its layout in this code,
 * which mixes fixed-width values, two strings and three lists.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader

namespace Network.Messages
{
    /// <summary>
    /// 请求王者争霸战场Buff类型信息
    /// </summary>
    public class U2GS_KingBattleGetBuffInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KingBattleGetBuffInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KingBattleGetBuffInfo;
        }
        public override int Serialize(BinaryWriter writer)
        {
            // Empty body: the two Position reads are equal, so 0 is returned.
            long pos_0 = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - pos_0);
        }
    }
	
	/// <summary>
    /// 王者争霸战场Buff类型信息
    /// </summary>
	public class GS2U_KingBattleBuffInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_KingBattleBuffInfo;
		
		public ulong m_mirrorBuffcfgID;
		public ulong m_defenderBuffcfgID;
		public ulong m_attackerBuffcfgID;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_KingBattleBuffInfo Msg = new GS2U_KingBattleBuffInfo();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_KingBattleBuffInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// All three ids are ulong, so reading them in the wrong order would not fail; it would
			// give the mirror, defender and attacker the wrong id each.
			m_mirrorBuffcfgID = MessageSerializer.Read_UInt64(reader);
			m_defenderBuffcfgID = MessageSerializer.Read_UInt64(reader);
			m_attackerBuffcfgID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
	
	
	/// <summary>
    /// 王者争霸战场信息
    /// </summary>
	public class GS2U_KingBattleResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_KingBattleResult;
		
		public bool m_isKing;
		public bool m_isNewKing;
		public ulong m_killNumOrHurt;
		public byte m_days;
		public string m_declaration = string.Empty;
		public string m_name = string.Empty;
		public ulong m_roleID;
		public uint m_career;
		public sbyte m_race;
		public sbyte m_sex;
		public int m_head;
		public int m_wingLevel;
		/// <summary>
		/// These three lists have no initializer and stay null until Deserialize assigns them.
		/// </summary>
		public List<int> m_fashionIDs;
		public List<PlayerKingBattleEquip> m_equipIDList;
		public List<PlayerKingBattleEquipLevel> m_equipLevelList;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_KingBattleResult Msg = new GS2U_KingBattleResult();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_KingBattleResult;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Reads follow the declaration order exactly, from m_isKing through m_equipLevelList.
			// The two strings and three lists vary in length, so every read after them depends on
			// those lengths being consumed correctly, and a field inserted in the wrong place
			// shifts every later read.
			m_isKing = MessageSerializer.Read_Boolean(reader);
			m_isNewKing = MessageSerializer.Read_Boolean(reader);
			m_killNumOrHurt = MessageSerializer.Read_UInt64(reader);
			m_days = MessageSerializer.Read_Byte(reader);
			m_declaration = MessageSerializer.Read_String(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_race = MessageSerializer.Read_SByte(reader);
			m_sex = MessageSerializer.Read_SByte(reader);
			m_head = MessageSerializer.Read_Int32(reader);
			m_wingLevel = MessageSerializer.Read_Int32(reader);
			m_fashionIDs = MessageSerializer.ReadList_Int32(reader);
			m_equipIDList = MessageSerializer.ReadList_PlayerKingBattleEquip(reader);
			m_equipLevelList = MessageSerializer.ReadList_PlayerKingBattleEquipLevel(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
