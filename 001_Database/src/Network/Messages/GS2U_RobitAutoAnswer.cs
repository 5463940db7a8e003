/*
 * RobitAnswer pairs a 64-bit start time with a 32-bit interval, and GS2U_RobitAutoAnswer is an
 * incoming message holding a list of them. RobitAnswer can also write itself, in the same field
 * order it reads.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

namespace Network.Messages
{
	public class RobitAnswer : SerializeAble
	{
		public ulong m_startTime;
		/// <summary>
		/// A uint, while m_startTime is a ulong; changing either width changes the layout that
		/// Deserialize expects.
		/// </summary>
		public uint m_intervalTime;

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_startTime);	
			MessageSerializer.Write_UInt32(writer, m_intervalTime);	
			return (int)(writer.BaseStream.Position-pos_0);
		}

		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_startTime = MessageSerializer.Read_UInt64(reader);
			m_intervalTime = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}

	public class GS2U_RobitAutoAnswer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RobitAutoAnswer;
		
		/// <summary>
		/// Null until Create, through Deserialize, fills it from ReadList_RobitAnswer.
		/// </summary>
		public List<RobitAnswer> m_answerList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RobitAutoAnswer Msg = new GS2U_RobitAutoAnswer();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RobitAutoAnswer;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_answerList = MessageSerializer.ReadList_RobitAnswer(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}	
}
