/*
 * Decodes a message naming a map, a schedule and an animation, read in that fixed order by
 * Deserialize, which Create calls on a new instance.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_CopyMapSchedulePlayAnimation : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CopyMapSchedulePlayAnimation;
		public ushort m_mapID;
		public uint m_schedule;
		public uint m_animationID;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CopyMapSchedulePlayAnimation result = new GS2U_CopyMapSchedulePlayAnimation();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CopyMapSchedulePlayAnimation;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_mapID = MessageSerializer.Read_UInt16(reader);
			m_schedule = MessageSerializer.Read_UInt32(reader);
			m_animationID = MessageSerializer.Read_UInt32(reader);
			// The result is the distance the stream moved, for example 20 if it went from position
			// 100 to 120; Create ignores this value.
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
