/*
 * Decodes a DateLink score update made of two 16-bit values, m_score then m_scoreAll. Create
 * instantiates the class and fills it through Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_DateLink_BuffAddScore_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_DateLink_BuffAddScore_Sync;
		public ushort m_score;
		public ushort m_scoreAll;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_DateLink_BuffAddScore_Sync result = new GS2U_DateLink_BuffAddScore_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_DateLink_BuffAddScore_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_score = MessageSerializer.Read_UInt16(reader);
			m_scoreAll = MessageSerializer.Read_UInt16(reader);
			// The result is the reader's position minus the start saved on entry: a start of 40
			// and an end of 44 gives 4.
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
