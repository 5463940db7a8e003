/*
 * Decodes the DateLink welcome state: begin and end times, a power time, the gem list, a score,
 * two indices, power, reset count, the gem matrix and a reset cooldown. Create fills a fresh
 * instance through Deserialize, which reads the fields in declaration order.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_DateLink_Welcome_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_Welcome_Sync;
		public ushort m_timeForBegin;
		public ushort m_timeForEnd;
		public byte m_timePower;
		public System.Collections.Generic.List<ushort> m_listGem;
		public ushort m_score;
		public byte m_indexA;
		public byte m_indexB;
		public byte m_power;
		public byte m_resetCount;
		public System.Collections.Generic.List<byte> m_listGemMatrix;
		/// <summary>
		/// This cooldown is declared and read after the gem matrix, unlike
		/// GS2U_DateLink_ResetGem_Sync, where the cooldown comes before the matrix.
		/// </summary>
		public byte m_resetCD;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_Welcome_Sync result = new GS2U_DateLink_Welcome_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_Welcome_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_timeForBegin = MessageSerializer.Read_UInt16(reader);
			m_timeForEnd = MessageSerializer.Read_UInt16(reader);
			m_timePower = MessageSerializer.Read_Byte(reader);
			// A list sits in the middle of the body, so every field after it depends on this list
			// being read in full.
			m_listGem = MessageSerializer.ReadList_UInt16(reader);
			m_score = MessageSerializer.Read_UInt16(reader);
			m_indexA = MessageSerializer.Read_Byte(reader);
			m_indexB = MessageSerializer.Read_Byte(reader);
			m_power = MessageSerializer.Read_Byte(reader);
			m_resetCount = MessageSerializer.Read_Byte(reader);
			m_listGemMatrix = MessageSerializer.ReadList_Byte(reader);
			m_resetCD = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
