/*
 * Decodes a SpiritArea tick: two 32-bit times, m_time and m_timeAll, a wave byte, a state byte and
 * an assist flag. Create constructs the instance and fills it through Deserialize.
 */
using UnityEngine;
using System.IO;
using Network;
namespace Network.Messages
{
	public class GS2U_SpiritArea_Tick_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SpiritArea_Tick_Sync;
		public uint m_time;
		public uint m_timeAll;
		public byte m_wave;
		public byte m_state;
		public bool m_isAssist;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SpiritArea_Tick_Sync result = new GS2U_SpiritArea_Tick_Sync();
			result.Deserialize(s);
			return result;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SpiritArea_Tick_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_UInt32(reader);
			m_timeAll = MessageSerializer.Read_UInt32(reader);
			m_wave = MessageSerializer.Read_Byte(reader);
			m_state = MessageSerializer.Read_Byte(reader);
			// Fields are read strictly in this order, so the flag must stay the final read to
			// match the body.
			m_isAssist = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - pos);
		}
	}
}
