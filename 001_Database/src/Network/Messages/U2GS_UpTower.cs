/*
 * Builds an outgoing request whose Serialize writes m_dataID and then m_type, both 32-bit,
 * matching the first two fields of towerInfo.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	// 升级塔
	public class U2GS_UpTower : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_UpTower;
		public uint m_dataID;
		public uint m_type;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UpTower;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_dataID);
			MessageSerializer.Write_UInt32(writer, m_type);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
