/*
 * Decodes a message carrying a map ID and a remaining time. Create makes a fresh instance, runs
 * Deserialize on the given reader and returns it as a BaseMessage.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_CopyMapLeftTime : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CopyMapLeftTime;
		public ushort m_mapID;
		public uint m_leftTimeMs;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CopyMapLeftTime result = new GS2U_CopyMapLeftTime();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CopyMapLeftTime;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			// The map ID must be read before the time, because Deserialize reads fields in wire
			// order.
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_leftTimeMs = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
