/*
 * Builds an outgoing request naming one map. Serialize writes m_mapID as a 16-bit value and
 * returns the number of bytes written.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_RequestMaterialInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestMaterialInfo;
		/// <summary>
		/// This has the same ushort type as m_mapID in GS2U_MaterialInfo.
		/// </summary>
		public ushort m_mapID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestMaterialInfo;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_mapID);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
