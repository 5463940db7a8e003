/*
 * Decodes a DateLink selection reply: a 64-bit role ID, an index, float x and y, a selection flag
 * and a byte list for the gem matrix. Create builds the instance through Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_DateLink_Select_Ack : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_Select_Ack;
		public ulong m_roleID;
		public byte m_index;
		public float m_x;
		public float m_y;
		public bool m_isSelect;
		public System.Collections.Generic.List<byte> m_listGemMatrix;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_Select_Ack result = new GS2U_DateLink_Select_Ack();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_Select_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// The role ID comes first here, while U2GS_DateLink_Select_Request sends x and y
			// before the index and has no role ID at all.
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_index = MessageSerializer.Read_Byte(reader);
			m_x = MessageSerializer.Read_Single(reader);
			m_y = MessageSerializer.Read_Single(reader);
			m_isSelect = MessageSerializer.Read_Boolean(reader);
			m_listGemMatrix = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
