/*
 * Decodes a SpiritArea message carrying one 32-bit skill ID. Create returns a new instance already
 * filled by Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_SpiritArea_Wake_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SpiritArea_Wake_Sync;
		public uint m_skillID;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SpiritArea_Wake_Sync result = new GS2U_SpiritArea_Wake_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SpiritArea_Wake_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_skillID = MessageSerializer.Read_UInt32(reader);
			// The count comes from the stream positions, so it reflects what Read_UInt32 actually
			// consumed.
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
