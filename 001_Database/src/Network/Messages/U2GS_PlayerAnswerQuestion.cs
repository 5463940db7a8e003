/*
 * Handles the answering messages. The outgoing message sends one question id with a single answer
 * byte, and three incoming messages are each read through a static Create. One gives a signed
 * result and a correct-answer byte. One gives totals of correct answers, experience and coin. The
 * last gives a list of player names.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

namespace Network.Messages
{
	public class U2GS_PlayerAnswerQuestion : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PlayerAnswerQuestion;
		
		public uint m_questionID;
		/// <summary>
		/// A single byte, unlike the list of bytes in Question.m_answers.
		/// </summary>
		public byte m_answers;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PlayerAnswerQuestion;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			// The question id is written first, then the answer byte.
			MessageSerializer.Write_UInt32(writer, m_questionID);
			MessageSerializer.Write_Byte(writer, m_answers);
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}
	
	public class GS2U_PlayerAnswerResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAnswerResult;
		
		public int m_result;
		public byte m_trueAnswer;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PlayerAnswerResult Msg = new GS2U_PlayerAnswerResult();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PlayerAnswerResult;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Reads the result as a signed 32-bit value first, then the correct answer as one
			// byte.
			m_result = MessageSerializer.Read_Int32(reader);
			m_trueAnswer = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
	
	public class GS2U_PlayerAnswerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAnswerInfo;
		
		public uint m_trueNum;
		public uint m_totalExp;
		public uint m_totalCoin;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PlayerAnswerInfo Msg = new GS2U_PlayerAnswerInfo();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PlayerAnswerInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// Reads three uints in the order correct count, total experience, total coin.
			m_trueNum = MessageSerializer.Read_UInt32(reader);
			m_totalExp = MessageSerializer.Read_UInt32(reader);
			m_totalCoin = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}


	public class GS2U_AnswerFirstAndLuckyPlayer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AnswerFirstAndLuckyPlayer;
		
		/// <summary>
		/// Null until Deserialize assigns it from ReadList_String.
		/// </summary>
		public List<string> m_playerName;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AnswerFirstAndLuckyPlayer Msg = new GS2U_AnswerFirstAndLuckyPlayer();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AnswerFirstAndLuckyPlayer;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			m_playerName = MessageSerializer.ReadList_String(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
