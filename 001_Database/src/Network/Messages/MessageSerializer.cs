/*
 * Converts values to and from a binary stream for network messages. It covers list writers for
 * primitive element types, raw-memory readers and writers for Unity vector and quaternion structs,
 * and read/write helpers for message types that serialize themselves. Every list is framed as an
 * Int16 count passed to Write_Int16, followed by the elements in index order, so a reader must
 * consume exactly what the writer produced. All vector helpers use the one static
 * ___binary_temp_buffer, so calls to them must not overlap. List readers return null for a count
 * of zero or less, so an empty list written here reads back as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using Network.Messages;
using UnityEngine;

namespace Network.Messages
{
	public partial class MessageSerializer
	{
		/// <summary>
		/// Writes a list of byte arrays as a count followed by one Write_Bytes record per array.
		/// The framing inside each record belongs to Write_Bytes. For example, three arrays give
		/// the count 3 and then three records in index order.
		/// </summary>
		public static void WriteList_Bytes(global::Common.FastestBinaryWriter writer, List<byte[]> value)
		{
			// Null and empty lists produce the same single zero count, so nothing in the stream
			// tells them apart.
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				// The count is narrowed to short, so a list in this format holds at most 32767
				// elements.
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Bytes(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Uses the same framing with Write_Double per element. For example, [1.5, 2.0] becomes the
		/// count 2 followed by two Write_Double records.
		/// </summary>
		public static void WriteList_Double(global::Common.FastestBinaryWriter writer, List<double> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Double(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Float variant of the same framing. Each element goes through Write_Single in index order
		/// after the count.
		/// </summary>
		public static void WriteList_Single(global::Common.FastestBinaryWriter writer, List<float> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Single(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Here the count and every element both go through Write_Int16. For example, [7, -1]
		/// produces three calls in turn: 2, 7 and -1.
		/// </summary>
		public static void WriteList_Int16(global::Common.FastestBinaryWriter writer, List<short> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Int16(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Int32 variant. The count is still written as Int16, and only the elements use
		/// Write_Int32.
		/// </summary>
		public static void WriteList_Int32(global::Common.FastestBinaryWriter writer, List<int> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Int32(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Int64 variant. It has a 16-bit count followed by one Write_Int64 record per element.
		/// </summary>
		public static void WriteList_Int64(global::Common.FastestBinaryWriter writer, List<long> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_Int64(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Unsigned 16-bit variant. The count stays signed Int16 while the elements go through
		/// Write_UInt16.
		/// </summary>
		public static void WriteList_UInt16(global::Common.FastestBinaryWriter writer, List<ushort> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_UInt16(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Unsigned 32-bit variant of the count-then-elements framing.
		/// </summary>
		public static void WriteList_UInt32(global::Common.FastestBinaryWriter writer, List<uint> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_UInt32(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Unsigned 64-bit variant of the count-then-elements framing.
		/// </summary>
		public static void WriteList_UInt64(global::Common.FastestBinaryWriter writer, List<ulong> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_UInt64(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Each string is handed to Write_String unchanged, including any null element. The record
		/// layout for each string is whatever Write_String produces.
		/// </summary>
		public static void WriteList_String(global::Common.FastestBinaryWriter writer, List<string> value)
		{
			if (value == null || value.Count == 0)
			{
				MessageSerializer.Write_Int16(writer, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(writer, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					MessageSerializer.Write_String(writer, value[i]);
				}
			}
		}

		/// <summary>
		/// Reads 16 bytes into the shared buffer and pins it so the garbage collector cannot move
		/// it while a pointer is live. It then reinterprets those bytes as a Vector4, four floats
		/// x, y, z, w, in the machine's native byte order. Write_Vector4 lays the bytes out the
		/// same way.
		/// </summary>
		public unsafe static Vector4 Read_Vector4(BinaryReader reader)
		{
			// The shared buffer must hold at least 16 bytes for this call and for the quaternion
			// helpers.
			reader.Read(MessageSerializer.___binary_temp_buffer, 0, 16);
			Vector4 result;
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				// Dereferencing copies the struct out of the buffer, so the returned value does
				// not change when a later call reuses the buffer.
				result = *(Vector4*)ptr;
			}
			return result;
		}

		/// <summary>
		/// Same technique with 12 bytes, the size of three floats x, y, z.
		/// </summary>
		public unsafe static Vector3 Read_Vector3(BinaryReader reader)
		{
			reader.Read(MessageSerializer.___binary_temp_buffer, 0, 12);
			Vector3 result;
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				result = *(Vector3*)ptr;
			}
			return result;
		}

		/// <summary>
		/// Reads 16 bytes as a Quaternion's four floats in field order x, y, z, w. It is
		/// byte-compatible with Write_Quaternion.
		/// </summary>
		public unsafe static Quaternion Read_Quaternion(BinaryReader reader)
		{
			reader.Read(MessageSerializer.___binary_temp_buffer, 0, 16);
			Quaternion result;
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				result = *(Quaternion*)ptr;
			}
			return result;
		}

		/// <summary>
		/// Same technique with 8 bytes, the two floats x and y of a Vector2.
		/// </summary>
		public unsafe static Vector2 Read_Vector2(BinaryReader reader)
		{
			reader.Read(MessageSerializer.___binary_temp_buffer, 0, 8);
			Vector2 result;
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				result = *(Vector2*)ptr;
			}
			return result;
		}

		/// <summary>
		/// Stores the quaternion into the pinned buffer through a pointer, then writes the buffer's
		/// first 16 bytes. The store has to finish inside the fixed block before the write, or
		/// stale bytes from an earlier call would go out.
		/// </summary>
		public unsafe static void Write_Quaternion(BinaryWriter writer, Quaternion value)
		{
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				*(Quaternion*)ptr = value;
			}
			// Emits exactly 16 bytes, which is the amount Read_Quaternion consumes on the other
			// side.
			writer.Write(MessageSerializer.___binary_temp_buffer, 0, 16);
		}

		/// <summary>
		/// Vector4 writer. It copies four floats into the buffer, then sends 16 bytes.
		/// </summary>
		public unsafe static void Write_Vector4(BinaryWriter writer, Vector4 value)
		{
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				*(Vector4*)ptr = value;
			}
			writer.Write(MessageSerializer.___binary_temp_buffer, 0, 16);
		}

		/// <summary>
		/// Vector3 writer. Only 12 bytes are sent, so any bytes of the buffer beyond them are left
		/// out of the stream.
		/// </summary>
		public unsafe static void Write_Vector3(BinaryWriter writer, Vector3 value)
		{
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				*(Vector3*)ptr = value;
			}
			writer.Write(MessageSerializer.___binary_temp_buffer, 0, 12);
		}

		/// <summary>
		/// Vector2 writer. It sends 8 bytes that Read_Vector2 turns back into x and y.
		/// </summary>
		public unsafe static void Write_Vector2(BinaryWriter writer, Vector2 value)
		{
			fixed (byte* ptr = MessageSerializer.___binary_temp_buffer)
			{
				*(Vector2*)ptr = value;
			}
			writer.Write(MessageSerializer.___binary_temp_buffer, 0, 8);
		}

		/// <summary>
		/// Creates a fresh instance and lets its own Deserialize read its fields. How many bytes
		/// this consumes is decided by AchieveSchedule, not here.
		/// </summary>
		public static AchieveSchedule Read_AchieveSchedule(BinaryReader s)
		{
			AchieveSchedule achieveSchedule = new AchieveSchedule();
			achieveSchedule.Deserialize(s);
			return achieveSchedule;
		}

		/// <summary>
		/// Reads an Int16 count, then that many elements through Read_AchieveSchedule. For example,
		/// a count of 3 gives a list of three new objects in stream order. A count of 0 or less
		/// gives null, not an empty list, so callers must check for null.
		/// </summary>
		public static List<AchieveSchedule> ReadList_AchieveSchedule(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			// Capacity is set to the count up front, so adding the elements never grows the list.
			List<AchieveSchedule> list = new List<AchieveSchedule>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_AchieveSchedule(s));
			}
			return list;
		}

		/// <summary>
		/// The value must be non-null, because Serialize is called on it directly and a null value
		/// throws NullReferenceException.
		/// </summary>
		public static void Write_AchieveSchedule(BinaryWriter s, AchieveSchedule value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// A null list writes 0. A non-null list writes its Count, so an empty list also writes 0,
		/// and both read back as null through ReadList_AchieveSchedule.
		/// </summary>
		public static void WriteList_AchieveSchedule(BinaryWriter s, List<AchieveSchedule> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					// Elements are serialized directly rather than through Write_AchieveSchedule,
					// with the same bytes as a result. Every element must be non-null.
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Builds a new BadgeInfo and fills it from the stream through its Deserialize.
		/// </summary>
		public static BadgeInfo Read_BadgeInfo(BinaryReader s)
		{
			BadgeInfo badgeInfo = new BadgeInfo();
			badgeInfo.Deserialize(s);
			return badgeInfo;
		}

		/// <summary>
		/// Count 2 yields two BadgeInfo objects in stream order. A count of zero or below returns
		/// null.
		/// </summary>
		public static List<BadgeInfo> ReadList_BadgeInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<BadgeInfo> list = new List<BadgeInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_BadgeInfo(s));
			}
			return list;
		}

		public static void Write_BadgeInfo(BinaryWriter s, BadgeInfo value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Writes the count and then each element's own Serialize output. Null and empty lists both
		/// become a single 0.
		/// </summary>
		public static void WriteList_BadgeInfo(BinaryWriter s, List<BadgeInfo> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Same pattern for TitleInfo: construct, Deserialize, return.
		/// </summary>
		public static TitleInfo Read_TitleInfo(BinaryReader s)
		{
			TitleInfo titleInfo = new TitleInfo();
			titleInfo.Deserialize(s);
			return titleInfo;
		}

		/// <summary>
		/// The element order in the returned list matches the order the writer used. A count of 0
		/// or less yields null.
		/// </summary>
		public static List<TitleInfo> ReadList_TitleInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<TitleInfo> list = new List<TitleInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_TitleInfo(s));
			}
			return list;
		}

		public static void Write_TitleInfo(BinaryWriter s, TitleInfo value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Elements must be non-null, since Serialize is called on each one directly.
		/// </summary>
		public static void WriteList_TitleInfo(BinaryWriter s, List<TitleInfo> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one DailyActiveInfo by constructing it and calling its Deserialize.
		/// </summary>
		public static DailyActiveInfo Read_DailyActiveInfo(BinaryReader s)
		{
			DailyActiveInfo dailyActiveInfo = new DailyActiveInfo();
			dailyActiveInfo.Deserialize(s);
			return dailyActiveInfo;
		}

		/// <summary>
		/// Null comes back for a non-positive count, and otherwise a list of exactly count new
		/// elements.
		/// </summary>
		public static List<DailyActiveInfo> ReadList_DailyActiveInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<DailyActiveInfo> list = new List<DailyActiveInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_DailyActiveInfo(s));
			}
			return list;
		}

		public static void Write_DailyActiveInfo(BinaryWriter s, DailyActiveInfo value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// An empty list writes a 0 count and no elements, exactly as null does.
		/// </summary>
		public static void WriteList_DailyActiveInfo(BinaryWriter s, List<DailyActiveInfo> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one KillRank through its own Deserialize.
		/// </summary>
		public static KillRank Read_KillRank(BinaryReader s)
		{
			KillRank killRank = new KillRank();
			killRank.Deserialize(s);
			return killRank;
		}

		/// <summary>
		/// Count 5 reads five KillRank records one after another, and each Read_KillRank call
		/// starts where the previous one stopped.
		/// </summary>
		public static List<KillRank> ReadList_KillRank(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<KillRank> list = new List<KillRank>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_KillRank(s));
			}
			return list;
		}

		public static void Write_KillRank(BinaryWriter s, KillRank value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// The writer's element order becomes the reader's list order, so index i here is index i
		/// after reading.
		/// </summary>
		public static void WriteList_KillRank(BinaryWriter s, List<KillRank> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one PlayerKingBattleEquip record.
		/// </summary>
		public static PlayerKingBattleEquip Read_PlayerKingBattleEquip(BinaryReader s)
		{
			PlayerKingBattleEquip playerKingBattleEquip = new PlayerKingBattleEquip();
			playerKingBattleEquip.Deserialize(s);
			return playerKingBattleEquip;
		}

		/// <summary>
		/// A non-positive count returns null without reading any element bytes.
		/// </summary>
		public static List<PlayerKingBattleEquip> ReadList_PlayerKingBattleEquip(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<PlayerKingBattleEquip> list = new List<PlayerKingBattleEquip>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_PlayerKingBattleEquip(s));
			}
			return list;
		}

		public static void Write_PlayerKingBattleEquip(BinaryWriter s, PlayerKingBattleEquip value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Count first, then each equip's Serialize output. A null list writes only the 0 count.
		/// </summary>
		public static void WriteList_PlayerKingBattleEquip(BinaryWriter s, List<PlayerKingBattleEquip> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Constructs a PlayerKingBattleEquipLevel and fills it from the stream.
		/// </summary>
		public static PlayerKingBattleEquipLevel Read_PlayerKingBattleEquipLevel(BinaryReader s)
		{
			PlayerKingBattleEquipLevel playerKingBattleEquipLevel = new PlayerKingBattleEquipLevel();
			playerKingBattleEquipLevel.Deserialize(s);
			return playerKingBattleEquipLevel;
		}

		/// <summary>
		/// Counts of zero or less return null. Otherwise the list has exactly count entries.
		/// </summary>
		public static List<PlayerKingBattleEquipLevel> ReadList_PlayerKingBattleEquipLevel(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<PlayerKingBattleEquipLevel> list = new List<PlayerKingBattleEquipLevel>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_PlayerKingBattleEquipLevel(s));
			}
			return list;
		}

		public static void Write_PlayerKingBattleEquipLevel(BinaryWriter s, PlayerKingBattleEquipLevel value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// An empty and a null list both come back as null from
		/// ReadList_PlayerKingBattleEquipLevel.
		/// </summary>
		public static void WriteList_PlayerKingBattleEquipLevel(BinaryWriter s, List<PlayerKingBattleEquipLevel> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one WildBossInfo through its Deserialize.
		/// </summary>
		public static WildBossInfo Read_WildBossInfo(BinaryReader s)
		{
			WildBossInfo wildBossInfo = new WildBossInfo();
			wildBossInfo.Deserialize(s);
			return wildBossInfo;
		}

		/// <summary>
		/// Reads the count and then that many WildBossInfo records in sequence.
		/// </summary>
		public static List<WildBossInfo> ReadList_WildBossInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<WildBossInfo> list = new List<WildBossInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_WildBossInfo(s));
			}
			return list;
		}

		public static void Write_WildBossInfo(BinaryWriter s, WildBossInfo value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Each element's Serialize runs in index order after the count, and each element must be
		/// non-null.
		/// </summary>
		public static void WriteList_WildBossInfo(BinaryWriter s, List<WildBossInfo> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one OperateActExchangeRequire record.
		/// </summary>
		public static OperateActExchangeRequire Read_OperateActExchangeRequire(BinaryReader s)
		{
			OperateActExchangeRequire operateActExchangeRequire = new OperateActExchangeRequire();
			operateActExchangeRequire.Deserialize(s);
			return operateActExchangeRequire;
		}

		/// <summary>
		/// A non-positive count yields null, and any other count yields that many new records.
		/// </summary>
		public static List<OperateActExchangeRequire> ReadList_OperateActExchangeRequire(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<OperateActExchangeRequire> list = new List<OperateActExchangeRequire>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_OperateActExchangeRequire(s));
			}
			return list;
		}

		public static void Write_OperateActExchangeRequire(BinaryWriter s, OperateActExchangeRequire value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// The count is narrowed to short before writing, so this list also holds at most 32767
		/// elements.
		/// </summary>
		public static void WriteList_OperateActExchangeRequire(BinaryWriter s, List<OperateActExchangeRequire> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one Question through its own Deserialize.
		/// </summary>
		public static Question Read_Question(BinaryReader s)
		{
			Question question = new Question();
			question.Deserialize(s);
			return question;
		}

		/// <summary>
		/// For example, count 4 produces a list of four Question objects in the order they appear
		/// in the stream.
		/// </summary>
		public static List<Question> ReadList_Question(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<Question> list = new List<Question>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_Question(s));
			}
			return list;
		}

		public static void Write_Question(BinaryWriter s, Question value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Null and empty lists are indistinguishable after a round trip, since both are written as
		/// 0.
		/// </summary>
		public static void WriteList_Question(BinaryWriter s, List<Question> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one RobitAnswer record.
		/// </summary>
		public static RobitAnswer Read_RobitAnswer(BinaryReader s)
		{
			RobitAnswer robitAnswer = new RobitAnswer();
			robitAnswer.Deserialize(s);
			return robitAnswer;
		}

		/// <summary>
		/// Count 0 or less returns null. Callers must not assume a list comes back.
		/// </summary>
		public static List<RobitAnswer> ReadList_RobitAnswer(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<RobitAnswer> list = new List<RobitAnswer>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_RobitAnswer(s));
			}
			return list;
		}

		public static void Write_RobitAnswer(BinaryWriter s, RobitAnswer value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Elements are written through their own Serialize, so their byte layout is defined by
		/// RobitAnswer.
		/// </summary>
		public static void WriteList_RobitAnswer(BinaryWriter s, List<RobitAnswer> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Constructs an EscortTeam and lets Deserialize populate it.
		/// </summary>
		public static EscortTeam Read_EscortTeam(BinaryReader s)
		{
			EscortTeam escortTeam = new EscortTeam();
			escortTeam.Deserialize(s);
			return escortTeam;
		}

		/// <summary>
		/// The list is preallocated to the count and then filled in stream order.
		/// </summary>
		public static List<EscortTeam> ReadList_EscortTeam(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<EscortTeam> list = new List<EscortTeam>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_EscortTeam(s));
			}
			return list;
		}

		public static void Write_EscortTeam(BinaryWriter s, EscortTeam value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Count first, then each team's bytes. Every element must be non-null.
		/// </summary>
		public static void WriteList_EscortTeam(BinaryWriter s, List<EscortTeam> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one EscortResultReward.
		/// </summary>
		public static EscortResultReward Read_EscortResultReward(BinaryReader s)
		{
			EscortResultReward escortResultReward = new EscortResultReward();
			escortResultReward.Deserialize(s);
			return escortResultReward;
		}

		/// <summary>
		/// A non-positive count gives null, and otherwise that many rewards.
		/// </summary>
		public static List<EscortResultReward> ReadList_EscortResultReward(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<EscortResultReward> list = new List<EscortResultReward>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_EscortResultReward(s));
			}
			return list;
		}

		public static void Write_EscortResultReward(BinaryWriter s, EscortResultReward value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// An empty list writes 0 and no elements, like null.
		/// </summary>
		public static void WriteList_EscortResultReward(BinaryWriter s, List<EscortResultReward> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one EscortPlunderMoney record.
		/// </summary>
		public static EscortPlunderMoney Read_EscortPlunderMoney(BinaryReader s)
		{
			EscortPlunderMoney escortPlunderMoney = new EscortPlunderMoney();
			escortPlunderMoney.Deserialize(s);
			return escortPlunderMoney;
		}

		/// <summary>
		/// Reads exactly count records, and the stream position ends after the last one.
		/// </summary>
		public static List<EscortPlunderMoney> ReadList_EscortPlunderMoney(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<EscortPlunderMoney> list = new List<EscortPlunderMoney>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_EscortPlunderMoney(s));
			}
			return list;
		}

		public static void Write_EscortPlunderMoney(BinaryWriter s, EscortPlunderMoney value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Writes the count, then each element's Serialize output in index order.
		/// </summary>
		public static void WriteList_EscortPlunderMoney(BinaryWriter s, List<EscortPlunderMoney> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one DarknessState through its Deserialize.
		/// </summary>
		public static DarknessState Read_DarknessState(BinaryReader s)
		{
			DarknessState darknessState = new DarknessState();
			darknessState.Deserialize(s);
			return darknessState;
		}

		/// <summary>
		/// A count of zero or less returns null.
		/// </summary>
		public static List<DarknessState> ReadList_DarknessState(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<DarknessState> list = new List<DarknessState>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_DarknessState(s));
			}
			return list;
		}

		public static void Write_DarknessState(BinaryWriter s, DarknessState value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Elements must be non-null, since each one's Serialize is called directly.
		/// </summary>
		public static void WriteList_DarknessState(BinaryWriter s, List<DarknessState> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one DarknessPlayerRank record.
		/// </summary>
		public static DarknessPlayerRank Read_DarknessPlayerRank(BinaryReader s)
		{
			DarknessPlayerRank darknessPlayerRank = new DarknessPlayerRank();
			darknessPlayerRank.Deserialize(s);
			return darknessPlayerRank;
		}

		/// <summary>
		/// For example, count 10 reads ten ranks and keeps them in stream order.
		/// </summary>
		public static List<DarknessPlayerRank> ReadList_DarknessPlayerRank(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<DarknessPlayerRank> list = new List<DarknessPlayerRank>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_DarknessPlayerRank(s));
			}
			return list;
		}

		public static void Write_DarknessPlayerRank(BinaryWriter s, DarknessPlayerRank value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Null and empty lists both become a lone 0 count.
		/// </summary>
		public static void WriteList_DarknessPlayerRank(BinaryWriter s, List<DarknessPlayerRank> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one ChargeOrUseRuleInfo through its Deserialize.
		/// </summary>
		public static ChargeOrUseRuleInfo Read_ChargeOrUseRuleInfo(BinaryReader s)
		{
			ChargeOrUseRuleInfo chargeOrUseRuleInfo = new ChargeOrUseRuleInfo();
			chargeOrUseRuleInfo.Deserialize(s);
			return chargeOrUseRuleInfo;
		}

		/// <summary>
		/// A non-positive count yields null, and otherwise a list sized to the count.
		/// </summary>
		public static List<ChargeOrUseRuleInfo> ReadList_ChargeOrUseRuleInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<ChargeOrUseRuleInfo> list = new List<ChargeOrUseRuleInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_ChargeOrUseRuleInfo(s));
			}
			return list;
		}

		public static void Write_ChargeOrUseRuleInfo(BinaryWriter s, ChargeOrUseRuleInfo value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Count, then each element's own serialized bytes in index order.
		/// </summary>
		public static void WriteList_ChargeOrUseRuleInfo(BinaryWriter s, List<ChargeOrUseRuleInfo> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one LotteryItem record.
		/// </summary>
		public static LotteryItem Read_LotteryItem(BinaryReader s)
		{
			LotteryItem lotteryItem = new LotteryItem();
			lotteryItem.Deserialize(s);
			return lotteryItem;
		}

		/// <summary>
		/// Reads the count, then that many LotteryItem records. A count of 0 or less yields null.
		/// </summary>
		public static List<LotteryItem> ReadList_LotteryItem(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<LotteryItem> list = new List<LotteryItem>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_LotteryItem(s));
			}
			return list;
		}

		public static void Write_LotteryItem(BinaryWriter s, LotteryItem value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Elements must be non-null. An empty list writes only 0.
		/// </summary>
		public static void WriteList_LotteryItem(BinaryWriter s, List<LotteryItem> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one LotteryNote through its Deserialize.
		/// </summary>
		public static LotteryNote Read_LotteryNote(BinaryReader s)
		{
			LotteryNote lotteryNote = new LotteryNote();
			lotteryNote.Deserialize(s);
			return lotteryNote;
		}

		/// <summary>
		/// Reads count notes in order, or returns null when the count is zero or negative.
		/// </summary>
		public static List<LotteryNote> ReadList_LotteryNote(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<LotteryNote> list = new List<LotteryNote>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_LotteryNote(s));
			}
			return list;
		}

		public static void Write_LotteryNote(BinaryWriter s, LotteryNote value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Count first, then each note's Serialize output.
		/// </summary>
		public static void WriteList_LotteryNote(BinaryWriter s, List<LotteryNote> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one HDBattleExploit record.
		/// </summary>
		public static HDBattleExploit Read_HDBattleExploit(BinaryReader s)
		{
			HDBattleExploit hdbattleExploit = new HDBattleExploit();
			hdbattleExploit.Deserialize(s);
			return hdbattleExploit;
		}

		/// <summary>
		/// A non-positive count gives null, and otherwise exactly count records.
		/// </summary>
		public static List<HDBattleExploit> ReadList_HDBattleExploit(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<HDBattleExploit> list = new List<HDBattleExploit>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_HDBattleExploit(s));
			}
			return list;
		}

		public static void Write_HDBattleExploit(BinaryWriter s, HDBattleExploit value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Null and empty lists write the same 0 and read back as null.
		/// </summary>
		public static void WriteList_HDBattleExploit(BinaryWriter s, List<HDBattleExploit> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one CrosBattleExploit through its Deserialize.
		/// </summary>
		public static CrosBattleExploit Read_CrosBattleExploit(BinaryReader s)
		{
			CrosBattleExploit crosBattleExploit = new CrosBattleExploit();
			crosBattleExploit.Deserialize(s);
			return crosBattleExploit;
		}

		/// <summary>
		/// Reads count records in stream order. A count of 0 or less returns null.
		/// </summary>
		public static List<CrosBattleExploit> ReadList_CrosBattleExploit(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<CrosBattleExploit> list = new List<CrosBattleExploit>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_CrosBattleExploit(s));
			}
			return list;
		}

		public static void Write_CrosBattleExploit(BinaryWriter s, CrosBattleExploit value)
		{
			value.Serialize(s);
		}

		/// <summary>
		/// Writes the count, then each non-null element's Serialize output.
		/// </summary>
		public static void WriteList_CrosBattleExploit(BinaryWriter s, List<CrosBattleExploit> value)
		{
			if (value == null)
			{
				MessageSerializer.Write_Int16(s, 0);
			}
			else
			{
				MessageSerializer.Write_Int16(s, (short)value.Count);
				for (int i = 0; i < value.Count; i++)
				{
					value[i].Serialize(s);
				}
			}
		}

		/// <summary>
		/// Reads one ArenaTeamMemberInfo by constructing it and calling its Deserialize.
		/// </summary>
		public static ArenaTeamMemberInfo Read_ArenaTeamMemberInfo(BinaryReader s)
		{
			ArenaTeamMemberInfo arenaTeamMemberInfo = new ArenaTeamMemberInfo();
			arenaTeamMemberInfo.Deserialize(s);
			return arenaTeamMemberInfo;
		}

		/// <summary>
		/// For example, count 3 gives three members in stream order, and a count of 0 or less gives
		/// null.
		/// </summary>
		public static List<ArenaTeamMemberInfo> ReadList_ArenaTeamMemberInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			List<ArenaTeamMemberInfo> list = new List<ArenaTeamMemberInfo>((int)count);
			for (int i = 0; i < (int)count; i++)
			{
				list.Add(MessageSerializer.Read_ArenaTeamMemberInfo(s));
			}
			return list;
		}

		/// <summary>
		/// The value must be non-null, because Serialize is called on it directly.
		/// </summary>
		public static void Write_ArenaTeamMemberInfo(BinaryWriter s, ArenaTeamMemberInfo value)
		{
			value.Serialize(s);
		}
	}
}
