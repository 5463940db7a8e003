/*
 * Decodes a DateLink gem reset made of a list of 16-bit gem values, a reset count, a reset
 * cooldown byte and a byte list for the gem matrix, read in that order. Create fills a new
 * instance through Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_DateLink_ResetGem_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_ResetGem_Sync;
		public System.Collections.Generic.List<ushort> m_listGem;
		public byte m_resetCount;
		public byte m_resetCD;
		public System.Collections.Generic.List<byte> m_listGemMatrix;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_ResetGem_Sync result = new GS2U_DateLink_ResetGem_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_ResetGem_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// Two lists surround the byte fields, so the length of this first list decides where
			// m_resetCount is read from.
			m_listGem = MessageSerializer.ReadList_UInt16(reader);
			m_resetCount = MessageSerializer.Read_Byte(reader);
			m_resetCD = MessageSerializer.Read_Byte(reader);
			m_listGemMatrix = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
