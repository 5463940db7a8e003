/*
 * Decodes a message giving a map, a schedule and a list of character IDs. Create builds an
 * instance and fills it by calling Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
using System.Collections.Generic;
namespace Network.Messages
{
	public class GS2U_CopyMapSchedulePlayCharacter : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CopyMapSchedulePlayCharacter;
		public ushort m_mapID;
		public uint m_schedule;
		/// <summary>
		/// Each Deserialize call replaces the whole list with the one that
		/// MessageSerializer.ReadList_UInt32 returns.
		/// </summary>
		public System.Collections.Generic.List<uint> m_characterIDs;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CopyMapSchedulePlayCharacter result = new GS2U_CopyMapSchedulePlayCharacter();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CopyMapSchedulePlayCharacter;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_schedule = MessageSerializer.Read_UInt32(reader);
			// The list is read last, so its encoded length decides where this message body ends
			// and what Deserialize returns.
			m_characterIDs = MessageSerializer.ReadList_UInt32(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
