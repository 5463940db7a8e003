/*
 * Carries an incoming quiz: a start time, a byte count and a list of Question entries, each
 * holding an id plus a list of answer bytes. Question can both write and read itself, while
 * GS2U_AnswerQuestion is only read, via Create.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

namespace Network.Messages
{
	public class Question : SerializeAble
	{
		public uint m_questionID;
		/// <summary>
		/// Null on a new instance, and Serialize hands it to WriteList_Byte as it is, with no check
		/// here.
		/// </summary>
		public List<byte> m_answers;

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_questionID);	
            MessageSerializer.WriteList_Byte(writer, m_answers);	
			return (int)(writer.BaseStream.Position-pos_0);
		}

		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_questionID = MessageSerializer.Read_UInt32(reader);
			m_answers = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}

	public class GS2U_AnswerQuestion : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AnswerQuestion;
		
		public ulong m_startTime;
		public byte m_answerNum;
		public List<Question> m_questionList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AnswerQuestion Msg = new GS2U_AnswerQuestion();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AnswerQuestion;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// The read order is fixed as start time, answer count, then question list. The count
			// byte is read on its own and is not used here to size the list.
			m_startTime = MessageSerializer.Read_UInt64(reader);
			m_answerNum = MessageSerializer.Read_Byte(reader);
			m_questionList = MessageSerializer.ReadList_Question(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
