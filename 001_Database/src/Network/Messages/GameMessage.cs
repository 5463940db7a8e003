/*
 * Message classes for the client's binary protocol, each with its own MessageType. Every class
 * either writes itself with Serialize, for sending, or builds itself from a BinaryReader through a
 * static Create that calls Deserialize. Both methods read or write fields one after another
 * through MessageSerializer and return how far the stream position moved. The SerializeAble
 * classes are nested records that messages read, alone or as lists, through MessageSerializer
 * helpers named after them. The wire layout is nothing more than the order of calls in each
 * method, so the matching code on the other side must use the same order.
 */
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

namespace Network.Messages
{
	/// <summary>
	/// Outgoing request with no body. Serialize writes no fields, so only the message type sent
	/// with it tells the other side what is being asked.
	/// </summary>
	public class U2GS_QueryAngelInvestment : BaseMessage
	{
		/// <summary>
		/// Holds the same MessageType that GetId returns. GetId returns the enum member directly
		/// rather than this constant, so if the id changes, both places must change together.
		/// </summary>
		public const MessageType ID = MessageType.MSG_U2GS_QueryAngelInvestment;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryAngelInvestment;
		}

		public override int Serialize(BinaryWriter writer)
		{
			// No writes happen between the two position reads, so this always returns 0. Each
			// empty request in this file returns 0 in the same way.
			long write_message_caches_start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Record for one mission, read here as an element of GS2U_SevenMissionDataList.m_lists.
	/// Serialize and Deserialize use the same field order, so one side reads exactly what the other
	/// wrote.
	/// </summary>
	public class SevenDayMissionData : SerializeAble
	{
		public bool m_isFinish;
		public ushort m_number;
		public ushort m_max;
		public ushort m_missionid;
		/// <summary>
		/// Writes m_isFinish, m_number, m_max and m_missionid in that order. The return value is
		/// the end position minus the start position. If the stream is at 10 before the call and at
		/// 17 after it, the method returns 7.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_Boolean(writer, m_isFinish);
			MessageSerializer.Write_UInt16(writer, m_number);
			MessageSerializer.Write_UInt16(writer, m_max);
			MessageSerializer.Write_UInt16(writer, m_missionid);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		/// <summary>
		/// Reads the four fields in the same order Serialize writes them. Moving or dropping any of
		/// these reads would shift every later field and every later list element.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			// Despite its name, this variable holds the starting position, not a size. The size is
			// worked out in the return statement.
			long read_message_msg_size = reader.BaseStream.Position;
			m_isFinish = MessageSerializer.Read_Boolean(reader);
			m_number = MessageSerializer.Read_UInt16(reader);
			m_max = MessageSerializer.Read_UInt16(reader);
			m_missionid = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming mission list, made up of a day byte, a timeout in seconds and a list of
	/// SevenDayMissionData records.
	/// </summary>
	public class GS2U_SevenMissionDataList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SevenMissionDataList;

		public byte m_days;
		public uint m_timeoutSeconds;
		public List<SevenDayMissionData> m_lists;
		/// <summary>
		/// Static factory. It is given a reader positioned at the start of this message's body,
		/// fills a new instance from it and returns it as a BaseMessage, so the caller must cast it
		/// back to read the fields.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SevenMissionDataList msgInfo = new GS2U_SevenMissionDataList();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SevenMissionDataList;
		}

		/// <summary>
		/// Reads m_days, then m_timeoutSeconds, then the list. The list comes last, so all the
		/// bytes after the first two fields belong to ReadList_SevenDayMissionData.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_days = MessageSerializer.Read_Byte(reader);
			m_timeoutSeconds = MessageSerializer.Read_UInt32(reader);
			m_lists = MessageSerializer.ReadList_SevenDayMissionData(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing request with an empty body.
	/// </summary>
	public class U2GS_QuerySevenMissionData : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QuerySevenMissionData;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QuerySevenMissionData;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Incoming single-mission update. Its four fields have the same types and order as
	/// SevenDayMissionData, but here they sit directly in a top-level message instead of a list
	/// element.
	/// </summary>
	public class GS2U_SevenMissionDataUpdate : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SevenMissionDataUpdate;

		public bool m_isFinish;
		public ushort m_number;
		public ushort m_max;
		public ushort m_missionid;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SevenMissionDataUpdate msgInfo = new GS2U_SevenMissionDataUpdate();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SevenMissionDataUpdate;
		}

		/// <summary>
		/// Same read order as SevenDayMissionData.Deserialize. If that record's layout changes,
		/// this one must change with it to stay in step.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_isFinish = MessageSerializer.Read_Boolean(reader);
			m_number = MessageSerializer.Read_UInt16(reader);
			m_max = MessageSerializer.Read_UInt16(reader);
			m_missionid = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing message that carries one mission id.
	/// </summary>
	public class U2GS_SevenMissionCompletion : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SevenMissionCompletion;

		public ushort m_missionid;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SevenMissionCompletion;
		}

		/// <summary>
		/// The whole body is the single UInt16 m_missionid.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_missionid);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Outgoing message with a single byte m_type. Its body has the same layout as U2GS_DanceArea
	/// and U2GS_ApplyAnswer; only the message type tells them apart.
	/// </summary>
	public class U2GS_ApplyDance : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ApplyDance;

		public byte m_type;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ApplyDance;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Same one-byte body as U2GS_ApplyDance, sent under a different MessageType.
	/// </summary>
	public class U2GS_DanceArea : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_DanceArea;

		public byte m_type;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_DanceArea;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Incoming message with a UInt32 m_correctID followed by a list of UInt32 ids in m_danceIDs.
	/// </summary>
	public class GS2U_ActionList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ActionList;

		public uint m_correctID;
		public List<uint> m_danceIDs;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ActionList msgInfo = new GS2U_ActionList();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ActionList;
		}

		/// <summary>
		/// Reads m_correctID first, then m_danceIDs through ReadList_UInt32. m_danceIDs stays null
		/// until this runs.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_correctID = MessageSerializer.Read_UInt32(reader);
			m_danceIDs = MessageSerializer.ReadList_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Incoming message whose body is the single byte m_second.
	/// </summary>
	public class GS2U_SwitchDance : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SwitchDance;

		public byte m_second;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SwitchDance msgInfo = new GS2U_SwitchDance();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SwitchDance;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_second = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing selection that carries one UInt32. GS2U_SelectDanceID, the incoming class with the
	/// same base name, starts with that same field.
	/// </summary>
	public class U2GS_SelectDanceID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SelectDanceID;

		public uint m_danceID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SelectDanceID;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_danceID);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Incoming counterpart of U2GS_SelectDanceID. It reads the UInt32 m_danceID first and then a
	/// Boolean m_correct.
	/// </summary>
	public class GS2U_SelectDanceID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SelectDanceID;

		public uint m_danceID;
		public bool m_correct;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SelectDanceID msgInfo = new GS2U_SelectDanceID();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SelectDanceID;
		}

		/// <summary>
		/// The read order is m_danceID and then m_correct. Reversing them would read the Boolean
		/// from the first byte of the id.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_danceID = MessageSerializer.Read_UInt32(reader);
			m_correct = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing request with an empty body.
	/// </summary>
	public class U2GS_BreakDance : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BreakDance;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BreakDance;
		}

		/// <summary>
		/// Writes nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}
	/// <summary>
	/// Incoming message whose body is one UInt64 role id.
	/// </summary>
	public class GS2U_BreakDance : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BreakDance;

		public ulong m_roleID;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BreakDance msgInfo = new GS2U_BreakDance();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BreakDance;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing message with a one-byte m_type body, laid out like U2GS_ApplyDance.
	/// </summary>
	public class U2GS_ApplyAnswer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ApplyAnswer;

		public byte m_type;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ApplyAnswer;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Incoming reply made of a result byte, a UInt64 end time and a UInt32 room id.
	/// </summary>
	public class GS2U_ApplyAnswerResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ApplyAnswerResult;

		public byte m_result;
		public ulong m_endTime;
		public uint m_roomID;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ApplyAnswerResult msgInfo = new GS2U_ApplyAnswerResult();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ApplyAnswerResult;
		}

		/// <summary>
		/// Reads m_result, m_endTime and m_roomID in that order.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_Byte(reader);
			m_endTime = MessageSerializer.Read_UInt64(reader);
			m_roomID = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Outgoing answer. Its fields are question id, m_isright, the answer string and m_isVoice.
	/// GS2U_PlayerAnswer has extra fields between these, so the two layouts are not
	/// interchangeable.
	/// </summary>
	public class U2GS_PlayerAnswer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PlayerAnswer;

		public uint m_questionID;
		public bool m_isright;
		/// <summary>
		/// Starts as string.Empty, so a message whose answer was never set still hands Write_String
		/// a non-null string.
		/// </summary>
		public string m_answers = string.Empty;
		public bool m_isVoice;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PlayerAnswer;
		}

		/// <summary>
		/// Writes m_questionID, m_isright, m_answers and m_isVoice in that order. The string is
		/// written in whatever variable-length form Write_String uses, so the later Boolean's
		/// offset depends on the answer's length.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_questionID);
			MessageSerializer.Write_Boolean(writer, m_isright);
			MessageSerializer.Write_String(writer, m_answers);
			MessageSerializer.Write_Boolean(writer, m_isVoice);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}
	/// <summary>
	/// Incoming answer broadcast. It holds the sender's role id and profile fields together with
	/// the answer data.
	/// </summary>
	public class GS2U_PlayerAnswer : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PlayerAnswer;

		public ulong m_roleID;
		public uint m_questionID;
		public bool m_isright;
		public string m_answers = string.Empty;
		public uint m_isFirstAnser;
		public string m_roleName = string.Empty;
		public byte m_level;
		public uint m_career;
		public byte m_sex;
		public byte m_race;
		public int m_head;
		public bool m_isVoice;
		/// <summary>
		/// Static factory that creates an instance, fills it from the reader, and returns it as a
		/// BaseMessage.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PlayerAnswer msgInfo = new GS2U_PlayerAnswer();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PlayerAnswer;
		}

		/// <summary>
		/// The field order here is the contract with the server. m_isVoice is read last, after the
		/// head value.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_questionID = MessageSerializer.Read_UInt32(reader);
			m_isright = MessageSerializer.Read_Boolean(reader);
			m_answers = MessageSerializer.Read_String(reader);
			m_isFirstAnser = MessageSerializer.Read_UInt32(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_level = MessageSerializer.Read_Byte(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_sex = MessageSerializer.Read_Byte(reader);
			m_race = MessageSerializer.Read_Byte(reader);
			m_head = MessageSerializer.Read_Int32(reader);
			m_isVoice = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	public class U2GS_GetAnswerScore : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetAnswerScore;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GetAnswerScore;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Name and value pair used as list elements by both GS2U_SendAnswerData and GS2U_AnswerRank.
	/// </summary>
	public class ActivityAnswerRankData : SerializeAble
	{
		public string m_name = string.Empty;
		public uint m_value;
		/// <summary>
		/// Writes m_name before m_value. Because the string comes first, where m_value lands
		/// depends on how long the name is.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_UInt32(writer, m_value);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_name = MessageSerializer.Read_String(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming answer data made of question id, end time, current answer, and a list of
	/// ActivityAnswerRankData records.
	/// </summary>
	public class GS2U_SendAnswerData : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SendAnswerData;

		public uint m_questionID;
		public ulong m_endTime;
		public uint m_currentAnswer;
		public List<ActivityAnswerRankData> m_data;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SendAnswerData msgInfo = new GS2U_SendAnswerData();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SendAnswerData;
		}

		/// <summary>
		/// The three fixed-size fields are read before the list, which comes last in the body.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_questionID = MessageSerializer.Read_UInt32(reader);
			m_endTime = MessageSerializer.Read_UInt64(reader);
			m_currentAnswer = MessageSerializer.Read_UInt32(reader);
			m_data = MessageSerializer.ReadList_ActivityAnswerRankData(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Incoming rank list. Unlike GS2U_SendAnswerData, here the list comes first and a Boolean
	/// m_isover follows it.
	/// </summary>
	public class GS2U_AnswerRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AnswerRank;

		public List<ActivityAnswerRankData> m_data;
		public bool m_isover;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AnswerRank msgInfo = new GS2U_AnswerRank();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AnswerRank;
		}

		/// <summary>
		/// m_isover is read only after ReadList_ActivityAnswerRankData has used up every element,
		/// so it sits after the last record.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_data = MessageSerializer.ReadList_ActivityAnswerRankData(reader);
			m_isover = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming message with a UInt16 m_ranking followed by a UInt32 m_value.
	/// </summary>
	public class GS2U_MyAnswerRank : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MyAnswerRank;

		public ushort m_ranking;
		public uint m_value;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MyAnswerRank msgInfo = new GS2U_MyAnswerRank();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MyAnswerRank;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_ranking = MessageSerializer.Read_UInt16(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming question notice made of question id, UInt64 start time and current answer, with no
	/// list.
	/// </summary>
	public class GS2U_AllAnswerQuestion : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AllAnswerQuestion;

		public uint m_questionID;
		public ulong m_startTime;
		public uint m_currentAnswer;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AllAnswerQuestion msgInfo = new GS2U_AllAnswerQuestion();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AllAnswerQuestion;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_questionID = MessageSerializer.Read_UInt32(reader);
			m_startTime = MessageSerializer.Read_UInt64(reader);
			m_currentAnswer = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Record of an activity id and a signed Int16 state. GS2U_ActivityStateInit reads it as a list
	/// and GS2U_ActivityStateInfo reads it as a single value.
	/// </summary>
	public class ActivityState : SerializeAble
	{
		public ushort m_activityID;
		public short m_state;
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_activityID);
			MessageSerializer.Write_Int16(writer, m_state);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		/// <summary>
		/// Reads the unsigned id and then the signed state, matching the order Serialize writes
		/// them.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_activityID = MessageSerializer.Read_UInt16(reader);
			m_state = MessageSerializer.Read_Int16(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Incoming message whose whole body is a list of ActivityState records.
	/// </summary>
	public class GS2U_ActivityStateInit : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ActivityStateInit;

		public List<ActivityState> m_infos;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ActivityStateInit msgInfo = new GS2U_ActivityStateInit();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ActivityStateInit;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_infos = MessageSerializer.ReadList_ActivityState(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming message that holds one ActivityState. Although its name is plural, m_infos is a
	/// single record here, not a list.
	/// </summary>
	public class GS2U_ActivityStateInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ActivityStateInfo;

		public ActivityState m_infos;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ActivityStateInfo msgInfo = new GS2U_ActivityStateInfo();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ActivityStateInfo;
		}

		/// <summary>
		/// Read_ActivityState reads one record with no list framing. That is the difference between
		/// this body and GS2U_ActivityStateInit's.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_infos = MessageSerializer.Read_ActivityState(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing query that carries one UInt16 activity id.
	/// </summary>
	public class U2GS_QueryActivityState : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryActivityState;

		public ushort m_activityID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryActivityState;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_activityID);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Record read as the m_state of GS2U_CollectionWords_Sync. It holds a group, a version, three
	/// strings, a UInt32 list and two UInt32 values.
	/// </summary>
	public class collectionWords_State : SerializeAble
	{
		public ushort m_group;
		public uint m_ver;
		public string m_image = string.Empty;
		public string m_info_1 = string.Empty;
		public string m_info_2 = string.Empty;
		/// <summary>
		/// Has no initializer, so it stays null until assigned or filled by Deserialize. The three
		/// string fields, by contrast, start as string.Empty.
		/// </summary>
		public List<uint> m_open_y_m_d;
		public uint m_limit_time;
		public uint m_word_limit;
		/// <summary>
		/// Writes group, version, the three strings in order, the list, then m_limit_time and
		/// m_word_limit. The strings and the list change length, so the last two values have no
		/// fixed offset.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_group);
			MessageSerializer.Write_UInt32(writer, m_ver);
			MessageSerializer.Write_String(writer, m_image);
			MessageSerializer.Write_String(writer, m_info_1);
			MessageSerializer.Write_String(writer, m_info_2);
			MessageSerializer.WriteList_UInt32(writer, m_open_y_m_d);
			MessageSerializer.Write_UInt32(writer, m_limit_time);
			MessageSerializer.Write_UInt32(writer, m_word_limit);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		/// <summary>
		/// Mirrors Serialize field for field, and each read's result replaces the field's previous
		/// value.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_group = MessageSerializer.Read_UInt16(reader);
			m_ver = MessageSerializer.Read_UInt32(reader);
			m_image = MessageSerializer.Read_String(reader);
			m_info_1 = MessageSerializer.Read_String(reader);
			m_info_2 = MessageSerializer.Read_String(reader);
			m_open_y_m_d = MessageSerializer.ReadList_UInt32(reader);
			m_limit_time = MessageSerializer.Read_UInt32(reader);
			m_word_limit = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Pair of a UInt16 item id and a UInt32 count, used for both lists in
	/// collectionWords_RewardCfg.
	/// </summary>
	public class itemIdAndCount : SerializeAble
	{
		public ushort m_itemID;
		public uint m_count;
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt32(writer, m_count);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_count = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Reward entry made of an id, a group, a collect count, and two itemIdAndCount lists. Both
	/// lists have the same element type, so only their order tells m_listNeed apart from
	/// m_listReward.
	/// </summary>
	public class collectionWords_RewardCfg : SerializeAble
	{
		public ushort m_id;
		public ushort m_group;
		public uint m_collect_num;
		public List<itemIdAndCount> m_listNeed;
		public List<itemIdAndCount> m_listReward;
		/// <summary>
		/// m_listNeed is written before m_listReward. Swapping the two calls would not change the
		/// byte format, but it would swap the meaning of the lists on the reading side.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_id);
			MessageSerializer.Write_UInt16(writer, m_group);
			MessageSerializer.Write_UInt32(writer, m_collect_num);
			MessageSerializer.WriteList_itemIdAndCount(writer, m_listNeed);
			MessageSerializer.WriteList_itemIdAndCount(writer, m_listReward);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt16(reader);
			m_group = MessageSerializer.Read_UInt16(reader);
			m_collect_num = MessageSerializer.Read_UInt32(reader);
			m_listNeed = MessageSerializer.ReadList_itemIdAndCount(reader);
			m_listReward = MessageSerializer.ReadList_itemIdAndCount(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Incoming sync holding one collectionWords_State and then a list of collectionWords_RewardCfg
	/// entries.
	/// </summary>
	public class GS2U_CollectionWords_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CollectionWords_Sync;

		public collectionWords_State m_state;
		public List<collectionWords_RewardCfg> m_listRewardCfg;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CollectionWords_Sync msgInfo = new GS2U_CollectionWords_Sync();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CollectionWords_Sync;
		}

		/// <summary>
		/// The state is read first with Read_collectionWords_State, then the reward list. Each
		/// reward entry brings along its own nested item lists.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_state = MessageSerializer.Read_collectionWords_State(reader);
			m_listRewardCfg = MessageSerializer.ReadList_collectionWords_RewardCfg(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}
	/// <summary>
	/// Outgoing request that carries one UInt32 award id.
	/// </summary>
	public class U2GS_RequestCollectionWordsAward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestCollectionWordsAward;

		public uint m_requestAwardID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestCollectionWordsAward;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_requestAwardID);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}

	/// <summary>
	/// Incoming reply that echoes an award id and then gives a Boolean m_isSuccess.
	/// </summary>
	public class GS2U_RequestCollectionWordsAwardAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestCollectionWordsAwardAck;

		public uint m_requestAwardID;
		public bool m_isSuccess;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RequestCollectionWordsAwardAck msgInfo = new GS2U_RequestCollectionWordsAwardAck();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RequestCollectionWordsAwardAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_requestAwardID = MessageSerializer.Read_UInt32(reader);
			m_isSuccess = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Record of an sbyte m_site, an Int32 m_ver and two strings. These are the only signed byte
	/// and signed Int32 fields in the records in this file.
	/// </summary>
	public class Picture_notice : SerializeAble
	{
		public sbyte m_site;
		public int m_ver;
		public string m_source = string.Empty;
		public string m_target = string.Empty;
		/// <summary>
		/// Writes m_site, m_ver, m_source and m_target in that order. Deserialize reads them back
		/// in the same order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			MessageSerializer.Write_SByte(writer, m_site);
			MessageSerializer.Write_Int32(writer, m_ver);
			MessageSerializer.Write_String(writer, m_source);
			MessageSerializer.Write_String(writer, m_target);
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_site = MessageSerializer.Read_SByte(reader);
			m_ver = MessageSerializer.Read_Int32(reader);
			m_source = MessageSerializer.Read_String(reader);
			m_target = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Incoming message whose whole body is a list of Picture_notice records.
	/// </summary>
	public class GS2U_RequestPictureNoticeAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestPictureNoticeAck;

		public List<Picture_notice> m_data;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RequestPictureNoticeAck msgInfo = new GS2U_RequestPictureNoticeAck();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RequestPictureNoticeAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_data = MessageSerializer.ReadList_Picture_notice(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Incoming message with a UInt16 m_time followed by a list of ArenaRole records. ArenaRole's
	/// layout lies entirely inside ReadList_ArenaRole.
	/// </summary>
	public class GS2U_ArenaRoleList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ArenaRoleList;

		public ushort m_time;
		public List<ArenaRole> m_roleList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ArenaRoleList msgInfo = new GS2U_ArenaRoleList();
			msgInfo.Deserialize(s);
			return msgInfo;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ArenaRoleList;
		}

		/// <summary>
		/// m_time is read before the list, so the list starts right after the two-byte-wide field
		/// that Read_UInt16 consumes.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long read_message_msg_size = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_UInt16(reader);
			m_roleList = MessageSerializer.ReadList_ArenaRole(reader);
			return (int)(reader.BaseStream.Position - read_message_msg_size);
		}
	}

	/// <summary>
	/// Outgoing request with an empty body, identified only by its MessageType.
	/// </summary>
	public class U2GS_OpenLadder1v1 : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OpenLadder1v1;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OpenLadder1v1;
		}

		/// <summary>
		/// Writes nothing and returns 0, like the other empty requests.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long write_message_caches_start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - write_message_caches_start_pos);
		}
	}
}
