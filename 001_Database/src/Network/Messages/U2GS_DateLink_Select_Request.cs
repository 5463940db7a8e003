/*
 * Builds an outgoing DateLink selection request. Serialize writes x and y as floats, then the
 * index byte, then the selection flag.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_DateLink_Select_Request : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_DateLink_Select_Request;
		public float m_x;
		public float m_y;
		public byte m_index;
		public bool m_isSelect;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_DateLink_Select_Request;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			// The write order differs from the declaration order, so the declarations must not be
			// used as a guide to the layout.
			MessageSerializer.Write_Single(writer, m_x);
			MessageSerializer.Write_Single(writer, m_y);
			MessageSerializer.Write_Byte(writer, m_index);
			MessageSerializer.Write_Boolean(writer, m_isSelect);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
