/*
 * Converts a fixed set of message data types to and from a binary stream, with a single-item
 * reader and writer and a list reader and writer for most types. Each single-item method passes
 * the stream to the item's own Serialize or Deserialize, so the field layout lives in those types.
 * A list is written as a signed 16-bit count, then its items back to back with no separators or
 * per-item lengths. A list reader must run against exactly the bytes its matching writer produced,
 * at the same point in the stream, because nothing marks where one item ends and the next begins.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;
using Network.Messages;

namespace Network.Messages
{
	public partial class MessageSerializer
	{
		/// <summary>
		/// Writes the count before any item so the reader can size its list and know when to stop.
		/// The items follow in index order: for example, three goods become a count of 3, then
		/// three serialized blocks.
		/// </summary>
		static public void WriteList_GroupBuyGoodsInfo(BinaryWriter s,System.Collections.Generic.List<GroupBuyGoodsInfo> value)
		{
			if (value != null) {
				// The cast keeps only the low 16 bits, so a count must stay within 0 to 32767 for
				// the reader to get it back. A count of 40000 would be written as -25536.
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					// Calls Serialize on each element directly instead of going through a
					// single-item writer, which gives the same bytes. If an element fails partway,
					// the count has already been written ahead of an incomplete list.
					value [i].Serialize (s);
				}
			} else {
				// A null list is written as a zero count with no items. An empty list gets the
				// same encoding, so the reader cannot tell the two apart.
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Builds a default instance and lets it fill itself from the stream, so the type needs an
		/// accessible parameterless constructor. Its Deserialize must read fields in exactly the
		/// order its Serialize writes them.
		/// </summary>
		static public GroupBuyRewardInfo Read_GroupBuyRewardInfo(BinaryReader s)
		{
			GroupBuyRewardInfo ret = new GroupBuyRewardInfo();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Returns null, not an empty list, when the count is zero or negative. A list written
		/// empty therefore comes back null, and callers must check for null before iterating.
		/// </summary>
		static public System.Collections.Generic.List<GroupBuyRewardInfo> ReadList_GroupBuyRewardInfo(BinaryReader s)
		{
			// ReadInt16 consumes two bytes. If the stream ends first, it throws
			// EndOfStreamException and no list is returned.
			short count = s.ReadInt16();
			if (count <= 0)
			{
				// A negative count also lands here and consumes no item bytes, which leaves the
				// stream positioned just after the count.
				return null;
			}
			// Passing count as the capacity sizes the backing store once. With a count of 5, the
			// list holds all five items without regrowing.
			var value = new System.Collections.Generic.List<GroupBuyRewardInfo>(count);
			for (int i=0;i<count;i++){
				// Each read starts where the previous item's Deserialize stopped. One item that
				// reads too few or too many bytes shifts every later item and everything after the
				// list.
				value.Add( Read_GroupBuyRewardInfo(s));
			}
			return value;
		}
		/// <summary>
		/// The value goes straight to its own Serialize with no null check, so callers must pass an
		/// item that is set.
		/// </summary>
		static public void Write_GroupBuyRewardInfo(BinaryWriter s,GroupBuyRewardInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Mirrors the reader for the same type: a count first, then the items. Reading back a
		/// two-item list gives two items; reading back an empty or null list gives null.
		/// </summary>
		static public void WriteList_GroupBuyRewardInfo(BinaryWriter s,System.Collections.Generic.List<GroupBuyRewardInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// A new object is created on every call, so lists built from this reader never share item
		/// instances, and this single reader never returns null.
		/// </summary>
		static public idAndCount Read_idAndCount(BinaryReader s)
		{
			idAndCount ret = new idAndCount();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// The loop runs exactly count times and then stops. Any bytes after the last item are left
		/// for whatever reads next from the same stream.
		/// </summary>
		static public System.Collections.Generic.List<idAndCount> ReadList_idAndCount(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<idAndCount>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_idAndCount(s));
			}
			return value;
		}
		/// <summary>
		/// No type tag or length is written, so the reader must already know from context that an
		/// idAndCount comes next.
		/// </summary>
		static public void Write_idAndCount(BinaryWriter s,idAndCount value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// The total bytes written are the count's bytes plus each item's serialized bytes. For
		/// example, three items of 8 bytes each take the count plus 24.
		/// </summary>
		static public void WriteList_idAndCount(BinaryWriter s,System.Collections.Generic.List<idAndCount> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The reader and writer for this type follow the same layout rule as the others, so a
		/// change to its Serialize needs the matching change to its Deserialize on both ends of the
		/// connection.
		/// </summary>
		static public SkillInfoForMarraige Read_SkillInfoForMarraige(BinaryReader s)
		{
			SkillInfoForMarraige ret = new SkillInfoForMarraige();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// If an item's Deserialize throws partway, the partly filled list is dropped and the
		/// stream is left somewhere inside the list's bytes.
		/// </summary>
		static public System.Collections.Generic.List<SkillInfoForMarraige> ReadList_SkillInfoForMarraige(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<SkillInfoForMarraige>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_SkillInfoForMarraige(s));
			}
			return value;
		}
		/// <summary>
		/// A single item is written with no count in front. A single item and a one-item list
		/// therefore differ by the leading count, and reading one with the other's method misaligns
		/// the stream.
		/// </summary>
		static public void Write_SkillInfoForMarraige(BinaryWriter s,SkillInfoForMarraige value)
		{
			value.Serialize(s);
		}
		static public void WriteList_SkillInfoForMarraige(BinaryWriter s,System.Collections.Generic.List<SkillInfoForMarraige> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Exceptions from the item's Deserialize are not caught here; they pass up to the caller
		/// unchanged.
		/// </summary>
		static public MountInfo Read_MountInfo(BinaryReader s)
		{
			MountInfo ret = new MountInfo();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// A count of 1 still yields a list, not a bare item; only a count of zero or below gives
		/// null.
		/// </summary>
		static public System.Collections.Generic.List<MountInfo> ReadList_MountInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<MountInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_MountInfo(s));
			}
			return value;
		}
		static public void Write_MountInfo(BinaryWriter s,MountInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// This writer never emits a negative count for fewer than 32768 items, so for data it
		/// writes, the reader's null path is reached only through a zero count.
		/// </summary>
		static public void WriteList_MountInfo(BinaryWriter s,System.Collections.Generic.List<MountInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The returned item holds only what its Deserialize read, since the constructor runs first
		/// and the stream then overwrites whatever fields Deserialize assigns.
		/// </summary>
		static public NpcTitle Read_NpcTitle(BinaryReader s)
		{
			NpcTitle ret = new NpcTitle();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Preallocation trusts the count taken from the stream. The largest a short holds, 32767,
		/// reserves that many slots before any item is read.
		/// </summary>
		static public System.Collections.Generic.List<NpcTitle> ReadList_NpcTitle(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<NpcTitle>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_NpcTitle(s));
			}
			return value;
		}
		static public void Write_NpcTitle(BinaryWriter s,NpcTitle value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Items keep their positions: the item at index i when writing is the item at index i
		/// after reading.
		/// </summary>
		static public void WriteList_NpcTitle(BinaryWriter s,System.Collections.Generic.List<NpcTitle> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// A single-item reader and writer of the same type must be called at matching points in a
		/// message, because the stream carries no marker of which type comes next.
		/// </summary>
		static public AddProp Read_AddProp(BinaryReader s)
		{
			AddProp ret = new AddProp();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// A count of 0 returns null immediately and consumes no item bytes, so nothing else is
		/// read for this list.
		/// </summary>
		static public System.Collections.Generic.List<AddProp> ReadList_AddProp(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<AddProp>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_AddProp(s));
			}
			return value;
		}
		/// <summary>
		/// Nothing is returned to report success. Any failure shows up only as an exception from
		/// the item's Serialize.
		/// </summary>
		static public void Write_AddProp(BinaryWriter s,AddProp value)
		{
			value.Serialize(s);
		}
		static public void WriteList_AddProp(BinaryWriter s,System.Collections.Generic.List<AddProp> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Bytes are consumed strictly forward from the current position; this reader never seeks
		/// back.
		/// </summary>
		static public PetSkillBaseInfo Read_PetSkillBaseInfo(BinaryReader s)
		{
			PetSkillBaseInfo ret = new PetSkillBaseInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PetSkillBaseInfo> ReadList_PetSkillBaseInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PetSkillBaseInfo>(count);
			// The loop index counts items only and plays no part in the bytes read; each call
			// reads whatever the item's Deserialize reads.
			for (int i=0;i<count;i++){
				value.Add( Read_PetSkillBaseInfo(s));
			}
			return value;
		}
		static public void Write_PetSkillBaseInfo(BinaryWriter s,PetSkillBaseInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// An empty list goes down the non-null branch with a count of 0 and an empty loop, so it
		/// writes the same bytes as the null branch.
		/// </summary>
		static public void WriteList_PetSkillBaseInfo(BinaryWriter s,System.Collections.Generic.List<PetSkillBaseInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Any nested lists inside this item are read by the item's own Deserialize, between the
		/// fields it reads before and after them.
		/// </summary>
		static public PetBaseInfo Read_PetBaseInfo(BinaryReader s)
		{
			PetBaseInfo ret = new PetBaseInfo();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Reading two lists in a row works only if the first consumes all of its items, because
		/// the second count is taken from wherever the first list ended.
		/// </summary>
		static public System.Collections.Generic.List<PetBaseInfo> ReadList_PetBaseInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PetBaseInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PetBaseInfo(s));
			}
			return value;
		}
		static public void Write_PetBaseInfo(BinaryWriter s,PetBaseInfo value)
		{
			value.Serialize(s);
		}
		static public void WriteList_PetBaseInfo(BinaryWriter s,System.Collections.Generic.List<PetBaseInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Like the other single readers, this one hands back a freshly built item even if the
		/// stream held only default field values.
		/// </summary>
		static public PetEquipInfo Read_PetEquipInfo(BinaryReader s)
		{
			PetEquipInfo ret = new PetEquipInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PetEquipInfo> ReadList_PetEquipInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PetEquipInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PetEquipInfo(s));
			}
			return value;
		}
		static public void Write_PetEquipInfo(BinaryWriter s,PetEquipInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// The count is taken from value.Count once, before the loop starts. Changing the list
		/// during the loop could leave the written count and the number of items written out of
		/// step.
		/// </summary>
		static public void WriteList_PetEquipInfo(BinaryWriter s,System.Collections.Generic.List<PetEquipInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Pairs with Write_PetSkillCastResult below: whatever that writer emits, this reader must
		/// consume exactly, and in the same order.
		/// </summary>
		static public PetSkillCastResult Read_PetSkillCastResult(BinaryReader s)
		{
			PetSkillCastResult ret = new PetSkillCastResult();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PetSkillCastResult> ReadList_PetSkillCastResult(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PetSkillCastResult>(count);
			// A count of 4 produces four Deserialize calls in a row, filling indexes 0 through 3.
			for (int i=0;i<count;i++){
				value.Add( Read_PetSkillCastResult(s));
			}
			return value;
		}
		static public void Write_PetSkillCastResult(BinaryWriter s,PetSkillCastResult value)
		{
			value.Serialize(s);
		}
		static public void WriteList_PetSkillCastResult(BinaryWriter s,System.Collections.Generic.List<PetSkillCastResult> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// This reader never returns null, so callers need not check the single item, only lists
		/// read from the same message.
		/// </summary>
		static public AssistBattleInfo Read_AssistBattleInfo(BinaryReader s)
		{
			AssistBattleInfo ret = new AssistBattleInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<AssistBattleInfo> ReadList_AssistBattleInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<AssistBattleInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_AssistBattleInfo(s));
			}
			return value;
		}
		static public void Write_AssistBattleInfo(BinaryWriter s,AssistBattleInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Lists longer than 32767 items cannot be written in a form the reader recovers, so
		/// callers must split or limit larger collections.
		/// </summary>
		static public void WriteList_AssistBattleInfo(BinaryWriter s,System.Collections.Generic.List<AssistBattleInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The stream must be positioned at the start of a CatalogNode; this method cannot detect
		/// being called in the wrong place.
		/// </summary>
		static public CatalogNode Read_CatalogNode(BinaryReader s)
		{
			CatalogNode ret = new CatalogNode();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<CatalogNode> ReadList_CatalogNode(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<CatalogNode>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_CatalogNode(s));
			}
			return value;
		}
		static public void Write_CatalogNode(BinaryWriter s,CatalogNode value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// The null and non-null branches both start with a count, so the reader always finds a
		/// count where it expects one.
		/// </summary>
		static public void WriteList_CatalogNode(BinaryWriter s,System.Collections.Generic.List<CatalogNode> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Construction and Deserialize happen in that order so Deserialize has an object to fill;
		/// calling Deserialize on an existing item instead would reuse it.
		/// </summary>
		static public PveItem Read_PveItem(BinaryReader s)
		{
			PveItem ret = new PveItem();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PveItem> ReadList_PveItem(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PveItem>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PveItem(s));
			}
			return value;
		}
		static public void Write_PveItem(BinaryWriter s,PveItem value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// A list of one item writes a count of 1 followed by that item's bytes. The reader returns
		/// it as a one-item list.
		/// </summary>
		static public void WriteList_PveItem(BinaryWriter s,System.Collections.Generic.List<PveItem> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Exceptions from the underlying BinaryReader, such as a stream ending early, come up
		/// through the item's Deserialize unchanged.
		/// </summary>
		static public PveSweep Read_PveSweep(BinaryReader s)
		{
			PveSweep ret = new PveSweep();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PveSweep> ReadList_PveSweep(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PveSweep>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PveSweep(s));
			}
			return value;
		}
		static public void Write_PveSweep(BinaryWriter s,PveSweep value)
		{
			value.Serialize(s);
		}
		static public void WriteList_PveSweep(BinaryWriter s,System.Collections.Generic.List<PveSweep> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Each call reads exactly one item. Reading several in a row means calling it several
		/// times or using the list reader with its count.
		/// </summary>
		static public PvPCityInfo Read_PvPCityInfo(BinaryReader s)
		{
			PvPCityInfo ret = new PvPCityInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PvPCityInfo> ReadList_PvPCityInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PvPCityInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PvPCityInfo(s));
			}
			return value;
		}
		static public void Write_PvPCityInfo(BinaryWriter s,PvPCityInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// The writer has no maximum apart from what the short cast allows, so the sender controls
		/// how large a list the receiver allocates.
		/// </summary>
		static public void WriteList_PvPCityInfo(BinaryWriter s,System.Collections.Generic.List<PvPCityInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Reads one report using the layout its Serialize defines; no count or length comes before
		/// it.
		/// </summary>
		static public PvpBattleReportInfo Read_PvpBattleReportInfo(BinaryReader s)
		{
			PvpBattleReportInfo ret = new PvpBattleReportInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PvpBattleReportInfo> ReadList_PvpBattleReportInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PvpBattleReportInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PvpBattleReportInfo(s));
			}
			return value;
		}
		static public void Write_PvpBattleReportInfo(BinaryWriter s,PvpBattleReportInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Writing items in order lets the reader rebuild them in the same order with no index data
		/// in the stream.
		/// </summary>
		static public void WriteList_PvpBattleReportInfo(BinaryWriter s,System.Collections.Generic.List<PvpBattleReportInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Reading a PetTerritoryInfo inside another item follows the same sequence as reading it
		/// at top level, since both go through Deserialize.
		/// </summary>
		static public PetTerritoryInfo Read_PetTerritoryInfo(BinaryReader s)
		{
			PetTerritoryInfo ret = new PetTerritoryInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PetTerritoryInfo> ReadList_PetTerritoryInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PetTerritoryInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PetTerritoryInfo(s));
			}
			return value;
		}
		static public void Write_PetTerritoryInfo(BinaryWriter s,PetTerritoryInfo value)
		{
			value.Serialize(s);
		}
		static public void WriteList_PetTerritoryInfo(BinaryWriter s,System.Collections.Generic.List<PetTerritoryInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The item comes back with whatever its Deserialize set, and fields it does not read keep
		/// their constructor defaults.
		/// </summary>
		static public TerritoryInfo Read_TerritoryInfo(BinaryReader s)
		{
			TerritoryInfo ret = new TerritoryInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<TerritoryInfo> ReadList_TerritoryInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<TerritoryInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_TerritoryInfo(s));
			}
			return value;
		}
		static public void Write_TerritoryInfo(BinaryWriter s,TerritoryInfo value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Passing an empty TerritoryInfo list and passing null produce identical bytes, and both
		/// read back as null.
		/// </summary>
		static public void WriteList_TerritoryInfo(BinaryWriter s,System.Collections.Generic.List<TerritoryInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The reader and writer for this type keep the same layout as the others in this class, so
		/// the same stream rules apply.
		/// </summary>
		static public TerritoryHistoryCell Read_TerritoryHistoryCell(BinaryReader s)
		{
			TerritoryHistoryCell ret = new TerritoryHistoryCell();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<TerritoryHistoryCell> ReadList_TerritoryHistoryCell(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<TerritoryHistoryCell>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_TerritoryHistoryCell(s));
			}
			return value;
		}
		static public void Write_TerritoryHistoryCell(BinaryWriter s,TerritoryHistoryCell value)
		{
			value.Serialize(s);
		}
		static public void WriteList_TerritoryHistoryCell(BinaryWriter s,System.Collections.Generic.List<TerritoryHistoryCell> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// A fresh object per call means repeated reads never share state through a cached
		/// instance.
		/// </summary>
		static public RechargeDoubleConf Read_RechargeDoubleConf(BinaryReader s)
		{
			RechargeDoubleConf ret = new RechargeDoubleConf();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<RechargeDoubleConf> ReadList_RechargeDoubleConf(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<RechargeDoubleConf>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_RechargeDoubleConf(s));
			}
			return value;
		}
		static public void Write_RechargeDoubleConf(BinaryWriter s,RechargeDoubleConf value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// The loop writes the items in index order, and the reader rebuilds them in the same
		/// order.
		/// </summary>
		static public void WriteList_RechargeDoubleConf(BinaryWriter s,System.Collections.Generic.List<RechargeDoubleConf> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Reads one daily-count record. Its size is whatever its Deserialize consumes, not a fixed
		/// width.
		/// </summary>
		static public PlayerDailyCount Read_PlayerDailyCount(BinaryReader s)
		{
			PlayerDailyCount ret = new PlayerDailyCount();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<PlayerDailyCount> ReadList_PlayerDailyCount(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<PlayerDailyCount>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_PlayerDailyCount(s));
			}
			return value;
		}
		static public void Write_PlayerDailyCount(BinaryWriter s,PlayerDailyCount value)
		{
			value.Serialize(s);
		}
		static public void WriteList_PlayerDailyCount(BinaryWriter s,System.Collections.Generic.List<PlayerDailyCount> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The type name is used exactly as declared. Reading follows the same
		/// construct-then-Deserialize steps as the other item types.
		/// </summary>
		static public visibleEquip Read_visibleEquip(BinaryReader s)
		{
			visibleEquip ret = new visibleEquip();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<visibleEquip> ReadList_visibleEquip(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<visibleEquip>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_visibleEquip(s));
			}
			return value;
		}
		static public void Write_visibleEquip(BinaryWriter s,visibleEquip value)
		{
			value.Serialize(s);
		}
		static public void WriteList_visibleEquip(BinaryWriter s,System.Collections.Generic.List<visibleEquip> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Like visibleEquip, this lower-case type is read by calling Deserialize on a fresh
		/// instance.
		/// </summary>
		static public refineLevel Read_refineLevel(BinaryReader s)
		{
			refineLevel ret = new refineLevel();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<refineLevel> ReadList_refineLevel(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<refineLevel>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_refineLevel(s));
			}
			return value;
		}
		static public void Write_refineLevel(BinaryWriter s,refineLevel value)
		{
			value.Serialize(s);
		}
		static public void WriteList_refineLevel(BinaryWriter s,System.Collections.Generic.List<refineLevel> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Reads one player record in full, so everything the record itself contains is consumed
		/// before this call returns.
		/// </summary>
		static public UserPlayerData Read_UserPlayerData(BinaryReader s)
		{
			UserPlayerData ret = new UserPlayerData();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<UserPlayerData> ReadList_UserPlayerData(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<UserPlayerData>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_UserPlayerData(s));
			}
			return value;
		}
		static public void Write_UserPlayerData(BinaryWriter s,UserPlayerData value)
		{
			value.Serialize(s);
		}
		static public void WriteList_UserPlayerData(BinaryWriter s,System.Collections.Generic.List<UserPlayerData> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Returns a single MoneyInit item without reading a count first.
		/// </summary>
		static public MoneyInit Read_MoneyInit(BinaryReader s)
		{
			MoneyInit ret = new MoneyInit();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<MoneyInit> ReadList_MoneyInit(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<MoneyInit>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_MoneyInit(s));
			}
			return value;
		}
		static public void Write_MoneyInit(BinaryWriter s,MoneyInit value)
		{
			value.Serialize(s);
		}
		static public void WriteList_MoneyInit(BinaryWriter s,System.Collections.Generic.List<MoneyInit> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// A role record read here is independent of any other record read from the same stream;
		/// nothing is shared between calls.
		/// </summary>
		static public RoleBaseInfo Read_RoleBaseInfo(BinaryReader s)
		{
			RoleBaseInfo ret = new RoleBaseInfo();
			ret.Deserialize(s);
			return ret;
		}
		static public System.Collections.Generic.List<RoleBaseInfo> ReadList_RoleBaseInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			var value = new System.Collections.Generic.List<RoleBaseInfo>(count);
			for (int i=0;i<count;i++){
				value.Add( Read_RoleBaseInfo(s));
			}
			return value;
		}
		static public void Write_RoleBaseInfo(BinaryWriter s,RoleBaseInfo value)
		{
			value.Serialize(s);
		}
		static public void WriteList_RoleBaseInfo(BinaryWriter s,System.Collections.Generic.List<RoleBaseInfo> value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// The single-item reader works the same way as the others; only the list reader below uses
		/// a different collection type.
		/// </summary>
		static public BattleProp Read_BattleProp(BinaryReader s)
		{
			BattleProp ret = new BattleProp();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Returns BattleProp_List instead of a generic List, with the same null-on-zero rule, so
		/// callers receive that collection type or null.
		/// </summary>
		static public BattleProp_List ReadList_BattleProp(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			// BattleProp_List is built with the count just read, then filled through Add in stream
			// order.
			var value = new BattleProp_List(count);
			for (int i=0;i<count;i++){
				value.Add( Read_BattleProp(s));
			}
			return value;
		}
		static public void Write_BattleProp(BinaryWriter s,BattleProp value)
		{
			value.Serialize(s);
		}
		/// <summary>
		/// Uses Count and the indexer of BattleProp_List the same way the generic-list writers use
		/// List, so the bytes match the other lists' layout.
		/// </summary>
		static public void WriteList_BattleProp(BinaryWriter s,BattleProp_List value)
		{
			if (value != null) {
				Write_Int16 (s, (short)value.Count);
				for (int i=0; i<value.Count; i++) {
					value [i].Serialize (s);
				}
			} else {
				Write_Int16 (s, (short)0);
			} 
		}
		/// <summary>
		/// Reads one BuffBaseInfo item, by the same steps as the reader for BattleProp.
		/// </summary>
		static public BuffBaseInfo Read_BuffBaseInfo(BinaryReader s)
		{
			BuffBaseInfo ret = new BuffBaseInfo();
			ret.Deserialize(s);
			return ret;
		}
		/// <summary>
		/// Like the BattleProp list reader, this one returns its own list type, BuffBaseInfo_List,
		/// or null for a count of zero or below.
		/// </summary>
		static public BuffBaseInfo_List ReadList_BuffBaseInfo(BinaryReader s)
		{
			short count = s.ReadInt16();
			if (count <= 0)
			{
				return null;
			}
			// The count from the stream is passed to the BuffBaseInfo_List constructor before any
			// item is added.
			var value = new BuffBaseInfo_List(count);
			for (int i=0;i<count;i++){
				value.Add( Read_BuffBaseInfo(s));
			}
			return value;
		}
		/// <summary>
		/// Writes a single buff with no count in front, so it must be read back with the
		/// single-item reader, not the list reader.
		/// </summary>
		static public void Write_BuffBaseInfo(BinaryWriter s,BuffBaseInfo value)
		{
			value.Serialize(s);
		}
	}
}
