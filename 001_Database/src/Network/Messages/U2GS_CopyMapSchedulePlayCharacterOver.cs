/*
 * Builds an outgoing message with one 32-bit schedule value. It overrides only Serialize, which
 * writes m_schedule and returns the number of bytes written.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_CopyMapSchedulePlayCharacterOver : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_CopyMapSchedulePlayCharacterOver;
		/// <summary>
		/// This has the same uint type as m_schedule in GS2U_CopyMapSchedulePlayCharacter.
		/// </summary>
		public uint m_schedule;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_CopyMapSchedulePlayCharacterOver;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_schedule);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
