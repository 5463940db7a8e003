/*
 * Builds an outgoing message holding one animation ID. Apart from GetId it overrides only
 * Serialize, which writes m_animationID as a 32-bit value.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class U2GS_CopyMapSchedulePlayAnimationOver : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_CopyMapSchedulePlayAnimationOver;
		/// <summary>
		/// This has the same uint type as the m_animationID received in
		/// GS2U_CopyMapSchedulePlayAnimation.
		/// </summary>
		public uint m_animationID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_CopyMapSchedulePlayAnimationOver;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_animationID);
			return (int)(writer.BaseStream.Position - pos);
		}
	}
}
