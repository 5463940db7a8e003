/*
 * Decodes the money dungeon status. It holds the remaining seconds, the maximum and current wave,
 * three lists of monster IDs, maximum counts and kill counts, and the count still alive. Create
 * builds the instance, and Deserialize reads each field in declaration order.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	// 金钱副本的信息
	public class GS2U_MoneyDungeonInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MoneyDungeonInfo;
		//剩余时间
		public uint m_leftSeconds;
		//最大波数
		public ushort m_maxChapter;
		//当前波数
		public ushort m_curChapter;
		//怪物ID vector
		public System.Collections.Generic.List<ushort> m_listMonsterID;
		//各种怪物的数量 vector
		public System.Collections.Generic.List<byte> m_listMonsterCountMax;
		//各种怪物的已击杀数量
		public System.Collections.Generic.List<byte> m_listMonsterCountKill;
		//当前剩余未击杀的怪物
		public byte m_curLeftCount;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MoneyDungeonInfo result = new GS2U_MoneyDungeonInfo();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MoneyDungeonInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_leftSeconds = MessageSerializer.Read_UInt32(reader);
			m_maxChapter = MessageSerializer.Read_UInt16(reader);
			m_curChapter = MessageSerializer.Read_UInt16(reader);
			// Each of the three list reads moves the reader by that list's own encoded length,
			// which shifts where every later field is found.
			m_listMonsterID = MessageSerializer.ReadList_UInt16(reader);
			m_listMonsterCountMax = MessageSerializer.ReadList_Byte(reader);
			m_listMonsterCountKill = MessageSerializer.ReadList_Byte(reader);
			// This is read after all three lists, so it comes from wherever the kill-count list
			// ends.
			m_curLeftCount = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
