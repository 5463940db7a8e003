/*
 * Decodes a message wrapping a single towerInfo, read through MessageSerializer.Read_towerInfo.
 * Create builds the instance and runs Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	// 单个塔信息
	public class GS2U_TowerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_TowerInfo;
		/// <summary>
		/// Each Deserialize call replaces this with the object that Read_towerInfo returns.
		/// </summary>
		public towerInfo m_info;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_TowerInfo result = new GS2U_TowerInfo();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_TowerInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_info = MessageSerializer.Read_towerInfo(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
