/*
 * Converts message objects to and from a binary stream, leaving each object's own byte layout to
 * its Serialize and Deserialize methods. Most types get four static helpers: a single reader that
 * builds a fresh instance and fills it from the stream, a list reader built on that single reader,
 * a single writer, and a list writer. A list travels as a signed 16-bit element count followed by
 * the elements back to back, with no length or separator between elements. A list reads back
 * correctly only when the reader sits exactly at the count and every Deserialize consumes exactly
 * the bytes its Serialize wrote.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace Network.Messages {
	public partial class MessageSerializer {
		/// <summary>
		/// Hands the writer straight to the object's own Serialize, so a null value throws
		/// NullReferenceException before any byte is written.
		/// </summary>
		public static void Write_RaceTeamItem(BinaryWriter s, RaceTeamItem value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Writes a count prefix and then each element in index order; a null list and an empty
		/// list both produce only a zero count, so the receiving side cannot tell them apart.
		/// </summary>
		public static void WriteList_RaceTeamItem(BinaryWriter s, List<RaceTeamItem> value)
		{
			if (value != null) {
				// The Int16 cast limits a list to 32767 elements; in the default unchecked context
				// a larger count wraps, for example 40000 becomes -25536, which the list readers
				// treat as empty.
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					// Elements must be non-null: a null entry throws partway through, after the
					// count and the earlier elements have already gone into the stream.
					value[i].Serialize(s);
				}
			} else {
				// Zero here meets the count <= 0 test in the list readers, so a null list reads
				// back as null.
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// Needs a parameterless RaceTeamSort constructor; each call returns a new object whose
		/// state comes from that constructor and then from Deserialize.
		/// </summary>
		public static RaceTeamSort Read_RaceTeamSort(BinaryReader s)
		{
			RaceTeamSort value = new RaceTeamSort();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// The count is read with BinaryReader.ReadInt16, so Write_Int16 on the sending side must
		/// produce the same two-byte width and byte order.
		/// </summary>
		public static List<RaceTeamSort> ReadList_RaceTeamSort(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			// Zero or negative counts return null without reading further, so callers must
			// null-check rather than expect an empty list; an empty list that was written arrives
			// as null.
			if (count <= 0) {
				return null;
			}
			// Capacity is preset from the count, which is at most 32767, so adding the elements
			// never makes the list grow.
			List<RaceTeamSort> value = new List<RaceTeamSort>(count);
			// Elements come back in the order they were written; if the stream ends early,
			// BinaryReader throws EndOfStreamException and the partly built list is dropped.
			for (int i=0; i<count; i++) {
				value.Add(Read_RaceTeamSort(s));
			}
			return value;
		}
		/// <summary>
		/// Same contract as the other single writers: the value must be non-null, and its Serialize
		/// alone decides the bytes.
		/// </summary>
		public static void Write_RaceTeamSort(BinaryWriter s, RaceTeamSort value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Worked example: three entries write the count 3 as two bytes, then three Serialize
		/// outputs back to back; the matching reader reads 3 and calls Read_RaceTeamSort three
		/// times.
		/// </summary>
		public static void WriteList_RaceTeamSort(BinaryWriter s, List<RaceTeamSort> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// ReadList_RaceTeamEx calls this once per element, so any change to how a single
		/// RaceTeamEx is read changes list reading too.
		/// </summary>
		public static RaceTeamEx Read_RaceTeamEx(BinaryReader s)
		{
			RaceTeamEx value = new RaceTeamEx();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// No length precedes an element, so a Deserialize that reads too few or too many bytes
		/// shifts every later element and everything after the list.
		/// </summary>
		public static List<RaceTeamEx> ReadList_RaceTeamEx(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RaceTeamEx> value = new List<RaceTeamEx>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RaceTeamEx(s));
			}
			return value;
		}
		public static void Write_RaceTeamEx(BinaryWriter s, RaceTeamEx value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// The loop calls Serialize directly instead of Write_RaceTeamEx; both write the same
		/// bytes, so elements written one at a time or through a list look the same on the wire
		/// after the prefix.
		/// </summary>
		public static void WriteList_RaceTeamEx(BinaryWriter s, List<RaceTeamEx> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static SevenDayAimUpdate Read_SevenDayAimUpdate(BinaryReader s)
		{
			SevenDayAimUpdate value = new SevenDayAimUpdate();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// With a count of 1 the loop runs once and returns a one-element list; with a count of 0
		/// the loop is never reached and the result is null.
		/// </summary>
		public static List<SevenDayAimUpdate> ReadList_SevenDayAimUpdate(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<SevenDayAimUpdate> value = new List<SevenDayAimUpdate>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_SevenDayAimUpdate(s));
			}
			return value;
		}
		public static void Write_SevenDayAimUpdate(BinaryWriter s, SevenDayAimUpdate value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Null and empty lists give identical output: the two bytes of a zero count and nothing
		/// more.
		/// </summary>
		public static void WriteList_SevenDayAimUpdate(BinaryWriter s, List<SevenDayAimUpdate> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// The stream advances by exactly what MonsterBook.Deserialize consumes; this helper adds
		/// no framing of its own.
		/// </summary>
		public static MonsterBook Read_MonsterBook(BinaryReader s)
		{
			MonsterBook value = new MonsterBook();
			value.Deserialize(s);
			return value;
		}		
		public static List<MonsterBook> ReadList_MonsterBook(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<MonsterBook> value = new List<MonsterBook>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_MonsterBook(s));
			}
			return value;
		}
		public static void Write_MonsterBook(BinaryWriter s, MonsterBook value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Count is read for the prefix and again at every loop check, so the list must not change
		/// until the loop ends, or the prefix will not match the elements sent.
		/// </summary>
		public static void WriteList_MonsterBook(BinaryWriter s, List<MonsterBook> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static AliveRole Read_AliveRole(BinaryReader s)
		{
			AliveRole value = new AliveRole();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// A negative count such as -1 is handled like zero: null is returned and the stream is
		/// left just past the two count bytes.
		/// </summary>
		public static List<AliveRole> ReadList_AliveRole(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<AliveRole> value = new List<AliveRole>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_AliveRole(s));
			}
			return value;
		}
		public static void Write_AliveRole(BinaryWriter s, AliveRole value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// A list of five entries costs the two count bytes plus five AliveRole payloads; the
		/// helper adds nothing else.
		/// </summary>
		public static void WriteList_AliveRole(BinaryWriter s, List<AliveRole> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// Any exception thrown inside Deserialize reaches the caller directly, and no partly read
		/// object is returned.
		/// </summary>
		public static AliveRolePos Read_AliveRolePos(BinaryReader s)
		{
			AliveRolePos value = new AliveRolePos();
			value.Deserialize(s);
			return value;
		}		
		public static List<AliveRolePos> ReadList_AliveRolePos(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<AliveRolePos> value = new List<AliveRolePos>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_AliveRolePos(s));
			}
			return value;
		}
		public static void Write_AliveRolePos(BinaryWriter s, AliveRolePos value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// If an element's Serialize throws, the stream already holds the count and some elements,
		/// so a reader of that stream would misread whatever comes after.
		/// </summary>
		public static void WriteList_AliveRolePos(BinaryWriter s, List<AliveRolePos> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static MapLineInfo Read_MapLineInfo(BinaryReader s)
		{
			MapLineInfo value = new MapLineInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Trace: a count of 2 followed by two serialized entries yields a two-element list, and
		/// the reader stops right after the second entry.
		/// </summary>
		public static List<MapLineInfo> ReadList_MapLineInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<MapLineInfo> value = new List<MapLineInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_MapLineInfo(s));
			}
			return value;
		}
		public static void Write_MapLineInfo(BinaryWriter s, MapLineInfo value)
		{
			value.Serialize(s);
		}		
		public static void WriteList_MapLineInfo(BinaryWriter s, List<MapLineInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// Only constructs and delegates; LBSRole.Deserialize fixes the field order, and
		/// LBSRole.Serialize must write the fields in that same order.
		/// </summary>
		public static LBSRole Read_LBSRole(BinaryReader s)
		{
			LBSRole value = new LBSRole();
			value.Deserialize(s);
			return value;
		}		
		public static List<LBSRole> ReadList_LBSRole(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<LBSRole> value = new List<LBSRole>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_LBSRole(s));
			}
			return value;
		}
		public static void Write_LBSRole(BinaryWriter s, LBSRole value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Uses the same count-then-elements layout as every other list writer here, so lists of
		/// these types can be written one after another within a larger message.
		/// </summary>
		public static void WriteList_LBSRole(BinaryWriter s, List<LBSRole> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static TitleData Read_TitleData(BinaryReader s)
		{
			TitleData value = new TitleData();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Builds a new list on every call; nothing is cached or shared between reads.
		/// </summary>
		public static List<TitleData> ReadList_TitleData(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<TitleData> value = new List<TitleData>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_TitleData(s));
			}
			return value;
		}
		/// <summary>
		/// Writes no count, so a value sent this way must be read with Read_TitleData, not
		/// ReadList_TitleData.
		/// </summary>
		public static void Write_TitleData(BinaryWriter s, TitleData value)
		{
			value.Serialize(s);
		}		
		public static void WriteList_TitleData(BinaryWriter s, List<TitleData> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RankInfo Read_RankInfo(BinaryReader s)
		{
			RankInfo value = new RankInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// The prefix can carry at most 32767, so one list causes at most 32767 calls to
		/// Read_RankInfo.
		/// </summary>
		public static List<RankInfo> ReadList_RankInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RankInfo> value = new List<RankInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RankInfo(s));
			}
			return value;
		}
		public static void Write_RankInfo(BinaryWriter s, RankInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Entries are written in list index order, so any ordering the list holds is kept after
		/// the round trip.
		/// </summary>
		public static void WriteList_RankInfo(BinaryWriter s, List<RankInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static PlayerEquip Read_PlayerEquip(BinaryReader s)
		{
			PlayerEquip value = new PlayerEquip();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// The two count bytes are consumed even when this returns null, so the next read starts
		/// after them.
		/// </summary>
		public static List<PlayerEquip> ReadList_PlayerEquip(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<PlayerEquip> value = new List<PlayerEquip>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_PlayerEquip(s));
			}
			return value;
		}
		public static void Write_PlayerEquip(BinaryWriter s, PlayerEquip value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// A list with no entries costs two bytes on the wire, the same as null.
		/// </summary>
		public static void WriteList_PlayerEquip(BinaryWriter s, List<PlayerEquip> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static PlayerEquipLevel Read_PlayerEquipLevel(BinaryReader s)
		{
			PlayerEquipLevel value = new PlayerEquipLevel();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// The reader must be positioned exactly on the count; if it starts inside a previous
		/// field, the two bytes read here give a meaningless count.
		/// </summary>
		public static List<PlayerEquipLevel> ReadList_PlayerEquipLevel(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<PlayerEquipLevel> value = new List<PlayerEquipLevel>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_PlayerEquipLevel(s));
			}
			return value;
		}
		public static void Write_PlayerEquipLevel(BinaryWriter s, PlayerEquipLevel value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Both branches write exactly one count, so the reader can always consume the prefix,
		/// whether the list was null or not.
		/// </summary>
		public static void WriteList_PlayerEquipLevel(BinaryWriter s, List<PlayerEquipLevel> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// Each call allocates one ActivityMapRankData; reading a list of n entries allocates n
		/// objects plus the list.
		/// </summary>
		public static ActivityMapRankData Read_ActivityMapRankData(BinaryReader s)
		{
			ActivityMapRankData value = new ActivityMapRankData();
			value.Deserialize(s);
			return value;
		}		
		public static List<ActivityMapRankData> ReadList_ActivityMapRankData(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<ActivityMapRankData> value = new List<ActivityMapRankData>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_ActivityMapRankData(s));
			}
			return value;
		}
		public static void Write_ActivityMapRankData(BinaryWriter s, ActivityMapRankData value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Entries in the list are written as they are at call time; later changes to them do not
		/// affect bytes already written.
		/// </summary>
		public static void WriteList_ActivityMapRankData(BinaryWriter s, List<ActivityMapRankData> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static takeHistory Read_takeHistory(BinaryReader s)
		{
			takeHistory value = new takeHistory();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Tracing count 4: capacity 4 is reserved, the loop runs for i = 0 to 3, and four entries
		/// are returned in stream order.
		/// </summary>
		public static List<takeHistory> ReadList_takeHistory(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<takeHistory> value = new List<takeHistory>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_takeHistory(s));
			}
			return value;
		}
		public static void Write_takeHistory(BinaryWriter s, takeHistory value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// The count is taken from value.Count at call time, and the loop writes that many entries
		/// when the list is left unchanged.
		/// </summary>
		public static void WriteList_takeHistory(BinaryWriter s, List<takeHistory> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static redEnvelopeBaseInfo Read_redEnvelopeBaseInfo(BinaryReader s)
		{
			// Whatever defaults the constructor sets stay in place for any field that Deserialize
			// leaves unread.
			redEnvelopeBaseInfo value = new redEnvelopeBaseInfo();
			value.Deserialize(s);
			return value;
		}		
		public static List<redEnvelopeBaseInfo> ReadList_redEnvelopeBaseInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			// The count is at most 32767 after the test above, so the capacity argument is always
			// positive here.
			List<redEnvelopeBaseInfo> value = new List<redEnvelopeBaseInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_redEnvelopeBaseInfo(s));
			}
			return value;
		}
		public static void Write_redEnvelopeBaseInfo(BinaryWriter s, redEnvelopeBaseInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Any sender of this list must use this method, or write the same Int16 prefix before the
		/// entries, for ReadList_redEnvelopeBaseInfo to read it.
		/// </summary>
		public static void WriteList_redEnvelopeBaseInfo(BinaryWriter s, List<redEnvelopeBaseInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static redEnvelopeInfo Read_redEnvelopeInfo(BinaryReader s)
		{
			redEnvelopeInfo value = new redEnvelopeInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// An empty list sent from the other side arrives here as null, so code that reads the
		/// result must handle null.
		/// </summary>
		public static List<redEnvelopeInfo> ReadList_redEnvelopeInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<redEnvelopeInfo> value = new List<redEnvelopeInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_redEnvelopeInfo(s));
			}
			return value;
		}
		public static void Write_redEnvelopeInfo(BinaryWriter s, redEnvelopeInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// A null element anywhere in the list throws NullReferenceException on that element, after
		/// the entries before it have been written.
		/// </summary>
		public static void WriteList_redEnvelopeInfo(BinaryWriter s, List<redEnvelopeInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static redEnvelopeHistory Read_redEnvelopeHistory(BinaryReader s)
		{
			redEnvelopeHistory value = new redEnvelopeHistory();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// A count prefix larger than the number of entries actually present leads to
		/// EndOfStreamException once the stream runs out.
		/// </summary>
		public static List<redEnvelopeHistory> ReadList_redEnvelopeHistory(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<redEnvelopeHistory> value = new List<redEnvelopeHistory>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_redEnvelopeHistory(s));
			}
			return value;
		}
		public static void Write_redEnvelopeHistory(BinaryWriter s, redEnvelopeHistory value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// A list with exactly 32767 entries is the largest whose count survives the Int16 cast
		/// unchanged; 32768 wraps to -32768.
		/// </summary>
		public static void WriteList_redEnvelopeHistory(BinaryWriter s, List<redEnvelopeHistory> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RideItem Read_RideItem(BinaryReader s)
		{
			RideItem value = new RideItem();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Read_RideItem is called once for each counted entry, so list decoding depends entirely
		/// on RideItem.Deserialize being exact.
		/// </summary>
		public static List<RideItem> ReadList_RideItem(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RideItem> value = new List<RideItem>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RideItem(s));
			}
			return value;
		}
		public static void Write_RideItem(BinaryWriter s, RideItem value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Written entries carry no type tag, so the reader must already know they are RideItem
		/// values.
		/// </summary>
		public static void WriteList_RideItem(BinaryWriter s, List<RideItem> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RidePlayerInfo Read_RidePlayerInfo(BinaryReader s)
		{
			RidePlayerInfo value = new RidePlayerInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// A count of 0 and a negative count both return null, and no RidePlayerInfo is
		/// constructed.
		/// </summary>
		public static List<RidePlayerInfo> ReadList_RidePlayerInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RidePlayerInfo> value = new List<RidePlayerInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RidePlayerInfo(s));
			}
			return value;
		}
		public static void Write_RidePlayerInfo(BinaryWriter s, RidePlayerInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// The prefix is written before any entry, so a reader can reserve capacity before the
		/// first element arrives.
		/// </summary>
		public static void WriteList_RidePlayerInfo(BinaryWriter s, List<RidePlayerInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		/// <summary>
		/// Returns a fully read RideInfo or throws; a value is never returned half read.
		/// </summary>
		public static RideInfo Read_RideInfo(BinaryReader s)
		{
			RideInfo value = new RideInfo();
			value.Deserialize(s);
			return value;
		}		
		public static List<RideInfo> ReadList_RideInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RideInfo> value = new List<RideInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RideInfo(s));
			}
			return value;
		}
		public static void Write_RideInfo(BinaryWriter s, RideInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Nesting is possible when RideInfo.Serialize itself calls other list writers, because
		/// each list carries its own count.
		/// </summary>
		public static void WriteList_RideInfo(BinaryWriter s, List<RideInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RuneBaseProp Read_RuneBaseProp(BinaryReader s)
		{
			RuneBaseProp value = new RuneBaseProp();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Reading stops after exactly count entries, leaving any following message fields for the
		/// caller to read.
		/// </summary>
		public static List<RuneBaseProp> ReadList_RuneBaseProp(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RuneBaseProp> value = new List<RuneBaseProp>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RuneBaseProp(s));
			}
			return value;
		}
		public static void Write_RuneBaseProp(BinaryWriter s, RuneBaseProp value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// The same prefix rule as the other writers holds: null writes 0, and otherwise
		/// value.Count is cast to Int16.
		/// </summary>
		public static void WriteList_RuneBaseProp(BinaryWriter s, List<RuneBaseProp> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RuneRandProp Read_RuneRandProp(BinaryReader s)
		{
			RuneRandProp value = new RuneRandProp();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Each returned RuneRandProp is independent; two reads of identical bytes yield two
		/// separate objects.
		/// </summary>
		public static List<RuneRandProp> ReadList_RuneRandProp(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RuneRandProp> value = new List<RuneRandProp>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RuneRandProp(s));
			}
			return value;
		}
		public static void Write_RuneRandProp(BinaryWriter s, RuneRandProp value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Order matters on the wire: entry i is read back at index i.
		/// </summary>
		public static void WriteList_RuneRandProp(BinaryWriter s, List<RuneRandProp> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RuneInfo Read_RuneInfo(BinaryReader s)
		{
			RuneInfo value = new RuneInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Example: with a count of 2, entries 0 and 1 come back in that order, and an empty stream
		/// after entry 0 throws on entry 1.
		/// </summary>
		public static List<RuneInfo> ReadList_RuneInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RuneInfo> value = new List<RuneInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RuneInfo(s));
			}
			return value;
		}
		public static void Write_RuneInfo(BinaryWriter s, RuneInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Both branches write a count even when nothing follows it, so the reader always has a
		/// prefix to consume.
		/// </summary>
		public static void WriteList_RuneInfo(BinaryWriter s, List<RuneInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static RuneSuitProp Read_RuneSuitProp(BinaryReader s)
		{
			RuneSuitProp value = new RuneSuitProp();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// A prefix of -5 and one of 0 give the same result, null, and both consume only the two
		/// count bytes.
		/// </summary>
		public static List<RuneSuitProp> ReadList_RuneSuitProp(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<RuneSuitProp> value = new List<RuneSuitProp>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_RuneSuitProp(s));
			}
			return value;
		}
		public static void Write_RuneSuitProp(BinaryWriter s, RuneSuitProp value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Each element's Serialize runs on the same writer in turn, so the bytes of entry i end
		/// where the bytes of entry i+1 begin.
		/// </summary>
		public static void WriteList_RuneSuitProp(BinaryWriter s, List<RuneSuitProp> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static VariantInfo Read_VariantInfo(BinaryReader s)
		{
			VariantInfo value = new VariantInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// The list reader only loops and delegates; the VariantInfo layout lives entirely in
		/// VariantInfo.Deserialize.
		/// </summary>
		public static List<VariantInfo> ReadList_VariantInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<VariantInfo> value = new List<VariantInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_VariantInfo(s));
			}
			return value;
		}
		public static void Write_VariantInfo(BinaryWriter s, VariantInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Sending null here leaves the receiver with null; sending an empty list also leaves it
		/// with null.
		/// </summary>
		public static void WriteList_VariantInfo(BinaryWriter s, List<VariantInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static SwitchVariantInfo Read_SwitchVariantInfo(BinaryReader s)
		{
			SwitchVariantInfo value = new SwitchVariantInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// As with every list reader here, read and write must agree on element type and count,
		/// because nothing in the stream checks either.
		/// </summary>
		public static List<SwitchVariantInfo> ReadList_SwitchVariantInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<SwitchVariantInfo> value = new List<SwitchVariantInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_SwitchVariantInfo(s));
			}
			return value;
		}
		public static void Write_SwitchVariantInfo(BinaryWriter s, SwitchVariantInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Serialize is called on each entry directly; the single-item writer above is not part of
		/// this path.
		/// </summary>
		public static void WriteList_SwitchVariantInfo(BinaryWriter s, List<SwitchVariantInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static SignItem Read_SignItem(BinaryReader s)
		{
			SignItem value = new SignItem();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// At most 32767 SignItem reads follow one prefix, because larger counts cannot be carried
		/// by Int16.
		/// </summary>
		public static List<SignItem> ReadList_SignItem(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<SignItem> value = new List<SignItem>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_SignItem(s));
			}
			return value;
		}
		public static void Write_SignItem(BinaryWriter s, SignItem value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// The element count is fixed by the prefix, so entries added to the list during the loop
		/// would change the number written without updating that prefix.
		/// </summary>
		public static void WriteList_SignItem(BinaryWriter s, List<SignItem> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
		public static SignInInfo Read_SignInInfo(BinaryReader s)
		{
			SignInInfo value = new SignInInfo();
			value.Deserialize(s);
			return value;
		}		
		/// <summary>
		/// Returns null for a count of zero or less, and otherwise a list holding exactly count
		/// entries.
		/// </summary>
		public static List<SignInInfo> ReadList_SignInInfo(BinaryReader s)
		{
			Int16 count = (Int16)s.ReadInt16();
			if (count <= 0) {
				return null;
			}
			List<SignInInfo> value = new List<SignInInfo>(count);
			for (int i=0; i<count; i++) {
				value.Add(Read_SignInInfo(s));
			}
			return value;
		}
		public static void Write_SignInInfo(BinaryWriter s, SignInInfo value)
		{
			value.Serialize(s);
		}		
		/// <summary>
		/// Matches ReadList_SignInInfo: one Int16 count, then count SignInInfo payloads in index
		/// order.
		/// </summary>
		public static void WriteList_SignInInfo(BinaryWriter s, List<SignInInfo> value)
		{
			if (value != null) {
				Write_Int16(s, (Int16)value.Count);
				for (int i=0; i<value.Count; i++) {
					value[i].Serialize(s);
				}
			} else {
				Write_Int16(s, 0);
			}
		}
	}
}
