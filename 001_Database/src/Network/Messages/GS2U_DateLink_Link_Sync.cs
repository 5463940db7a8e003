/*
 * Decodes a DateLink link update. It holds two indexed points, each an index followed by float x
 * and y, then combo counts, two scores and a byte list for the gem matrix. Create makes an
 * instance and fills it through Deserialize, which reads every field in declaration order.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_DateLink_Link_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_Link_Sync;
		public byte m_indexA;
		public float m_xA;
		public float m_yA;
		public byte m_indexB;
		public float m_xB;
		public float m_yB;
		public byte m_combo;
		public byte m_comboMax;
		public ushort m_score;
		public ushort m_scoreAll;
		/// <summary>
		/// Each Deserialize call replaces this with the list from MessageSerializer.ReadList_Byte.
		/// </summary>
		public System.Collections.Generic.List<byte> m_listGemMatrix;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_Link_Sync result = new GS2U_DateLink_Link_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_Link_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_indexA = MessageSerializer.Read_Byte(reader);
			m_xA = MessageSerializer.Read_Single(reader);
			m_yA = MessageSerializer.Read_Single(reader);
			// The second point repeats the index, x, y pattern of the first.
			m_indexB = MessageSerializer.Read_Byte(reader);
			m_xB = MessageSerializer.Read_Single(reader);
			m_yB = MessageSerializer.Read_Single(reader);
			m_combo = MessageSerializer.Read_Byte(reader);
			m_comboMax = MessageSerializer.Read_Byte(reader);
			m_score = MessageSerializer.Read_UInt16(reader);
			m_scoreAll = MessageSerializer.Read_UInt16(reader);
			// This list is read last, so the body ends wherever the list ends.
			m_listGemMatrix = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
