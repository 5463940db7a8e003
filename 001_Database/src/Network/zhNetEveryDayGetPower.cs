/*
 * Pairs a one-byte client request to claim power with a server sync that reports the outcome as
 * one boolean. The request only serializes, and the sync only deserializes through its static
 * Create.
 */
using System.IO;

namespace Network
{
	namespace Messages
	{
		#region 领取体力
		public class U2GS_EveryDayGetPower : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_U2GS_EveryDayGetPower;
			/// <summary>
			/// Sent unchanged as one byte. Nothing here checks which values the server accepts.
			/// </summary>
			public byte m_getPowerNoonOrNight;

			public override MessageType GetId()
			{
				return MessageType.MSG_U2GS_EveryDayGetPower;
			}

			public override int Serialize(BinaryWriter writer)
			{
				long startPos = writer.BaseStream.Position;
				MessageSerializer.Write_Byte(writer, m_getPowerNoonOrNight);

				return (int)(writer.BaseStream.Position - startPos);
			}
		}
		#endregion

		#region 体力领取成功
		public class GS2U_EveryDayGetPower_Sync : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_GS2U_EveryDayGetPower_Sync;
			/// <summary>
			/// Holds false until Deserialize replaces it with the received flag.
			/// </summary>
			public bool m_isGetSuc = false;
			public static BaseMessage Create(BinaryReader s)
			{
				GS2U_EveryDayGetPower_Sync ret = new GS2U_EveryDayGetPower_Sync();
				ret.Deserialize(s);
				return ret;
			}

			public override MessageType GetId()
			{
				return MessageType.MSG_GS2U_EveryDayGetPower_Sync;
			}

			public override int Deserialize(BinaryReader reader)
			{
				long startPos = reader.BaseStream.Position;
				m_isGetSuc = MessageSerializer.Read_Boolean(reader);

				return (int)(reader.BaseStream.Position - startPos);
			}
		}
		#endregion
	}
}
