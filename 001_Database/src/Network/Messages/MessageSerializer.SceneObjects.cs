/*
 * Converts record objects to and from a binary stream, one read, write and list helper per record
 * type. Single reads build a new instance and let its Deserialize pull its fields, and single
 * writes hand the value to its own Serialize. Lists go out as a 16-bit count followed by each
 * element back to back, with nothing between them. The shared state is the stream position: each
 * reader must consume exactly what the matching writer produced, in the same order, or every later
 * field is misread. A null list and an empty list produce the same bytes, and both read back as
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	public partial class MessageSerializer
	{

/// <summary>
/// Writes a BuffBaseInfo list as a count prefix plus each element's own serialized bytes. For a
/// list of two buffs, the output is a count of 2 followed by the first buff's bytes, then the
/// second buff's bytes.
/// </summary>
public static void WriteList_BuffBaseInfo(BinaryWriter s, BuffBaseInfo_List value)
{
	// Null is written the same way as an empty list, so a reader cannot tell the two apart.
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		// Elements are written in index order. This is the order the list readers rebuild them in.
		for (int i = 0; i < value.Count; ++i)
		{
			// Elements are not checked for null. Each element must be a usable instance before the
			// list is written.
			value[i].Serialize(s);
		}
	}	else
	{
		// A count of zero with no elements after it is exactly what the list readers turn back
		// into null.
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Creates a new PosInfo on every call. Deserialize then fills it from the stream and moves the
/// position forward past its fields.
/// </summary>
public static PosInfo Read_PosInfo(BinaryReader s)
{
	var t = new PosInfo();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Reads the count that WriteList_PosInfo writes first, then that many PosInfo records. Returns
/// null rather than an empty PosInfo_List when the count is zero or negative.
/// </summary>
public static PosInfo_List ReadList_PosInfo(BinaryReader s)
{
	// BinaryReader.ReadInt16 takes two little-endian bytes. Write_Int16 must therefore emit the
	// count in that same layout for the prefix to line up.
	Int16 nLen = s.ReadInt16();
	// A prefix of 0 or any negative value stops here without reading further bytes. Callers must
	// expect null, not an empty collection.
	if (nLen <= 0)
	{
		return null;
	}
	// The count is passed to the PosInfo_List constructor before any element is added.
	PosInfo_List value = new PosInfo_List(nLen);
	// The Int16 loop counter cannot overflow, because nLen is at most 32767 and the loop stops
	// when i reaches it.
	for (Int16 i = 0; i < nLen; i++)
	{
		// Each call advances the stream, so the elements come back in the order they were written.
		value.Add(Read_PosInfo(s));
	}
	return value;
}

/// <summary>
/// There is no null check. The caller must supply an instance whose Serialize can run.
/// </summary>
public static void Write_PosInfo(BinaryWriter s, PosInfo value)
{
	value.Serialize(s);
}
/// <summary>
/// Mirror of ReadList_PosInfo. The count goes first so the reader knows how many PosInfo records
/// follow.
/// </summary>
public static void WriteList_PosInfo(BinaryWriter s, PosInfo_List value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			// Uses the element's Serialize directly, which writes the same bytes as calling
			// Write_PosInfo on it.
			value[i].Serialize(s);
		}
	}	else
	{
		// A null list still costs two bytes on the wire, the zero count.
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Reads one ObjBrief by constructing it and letting Deserialize consume its fields.
/// </summary>
public static ObjBrief Read_ObjBrief(BinaryReader s)
{
	var t = new ObjBrief();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Returns a plain List of ObjBrief instead of a dedicated list type. It reads the same
/// count-then-elements layout.
/// </summary>
public static List<ObjBrief> ReadList_ObjBrief(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	// Presizing to nLen means a count of 5 allocates room for five briefs before any are read.
	List<ObjBrief> value = new List<ObjBrief>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_ObjBrief(s));
	}
	return value;
}

public static void Write_ObjBrief(BinaryWriter s, ObjBrief value)
{
	value.Serialize(s);
}
/// <summary>
/// Writes the count and then each ObjBrief. Per the cast, counts beyond 32767 keep only their low
/// 16 bits in an unchecked context, so 40000 would be written as -25536, which the reader treats as
/// empty.
/// </summary>
public static void WriteList_ObjBrief(BinaryWriter s, List<ObjBrief> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one PropInt from the stream through its own Deserialize.
/// </summary>
public static PropInt Read_PropInt(BinaryReader s)
{
	var t = new PropInt();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Reads a counted run of PropInt records into a PropInt_List. For example, a prefix of 3 yields
/// three Read_PropInt calls and a list of three.
/// </summary>
public static PropInt_List ReadList_PropInt(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	PropInt_List value = new PropInt_List(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_PropInt(s));
	}
	return value;
}

public static void Write_PropInt(BinaryWriter s, PropInt value)
{
	value.Serialize(s);
}
/// <summary>
/// Writes a PropInt_List in the layout ReadList_PropInt expects: count, then the elements.
/// </summary>
public static void WriteList_PropInt(BinaryWriter s, PropInt_List value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one PropInt64 from the stream through its own Deserialize.
/// </summary>
public static PropInt64 Read_PropInt64(BinaryReader s)
{
	var t = new PropInt64();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Reads PropInt64 records into a PropInt64_List sized by the prefix. A zero prefix returns null.
/// </summary>
public static PropInt64_List ReadList_PropInt64(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	PropInt64_List value = new PropInt64_List(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_PropInt64(s));
	}
	return value;
}

public static void Write_PropInt64(BinaryWriter s, PropInt64 value)
{
	value.Serialize(s);
}
/// <summary>
/// Writes a PropInt64_List as count plus elements. Null writes a zero count.
/// </summary>
public static void WriteList_PropInt64(BinaryWriter s, PropInt64_List value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one PropFloat from the stream through its own Deserialize.
/// </summary>
public static PropFloat Read_PropFloat(BinaryReader s)
{
	var t = new PropFloat();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read into a PropFloat_List. The element bytes are whatever PropFloat.Deserialize
/// consumes, so that method defines the record size.
/// </summary>
public static PropFloat_List ReadList_PropFloat(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	PropFloat_List value = new PropFloat_List(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_PropFloat(s));
	}
	return value;
}

public static void Write_PropFloat(BinaryWriter s, PropFloat value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of a PropFloat_List, the inverse of ReadList_PropFloat.
/// </summary>
public static void WriteList_PropFloat(BinaryWriter s, PropFloat_List value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one PropString from the stream through its own Deserialize.
/// </summary>
public static PropString Read_PropString(BinaryReader s)
{
	var t = new PropString();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of PropString records into a List. Null is returned for a zero or negative count.
/// </summary>
public static List<PropString> ReadList_PropString(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<PropString> value = new List<PropString>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_PropString(s));
	}
	return value;
}

public static void Write_PropString(BinaryWriter s, PropString value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of PropString records. An empty list and a null list both write a zero count.
/// </summary>
public static void WriteList_PropString(BinaryWriter s, List<PropString> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one LookInfoMonster from the stream through its own Deserialize.
/// </summary>
public static LookInfoMonster Read_LookInfoMonster(BinaryReader s)
{
	var t = new LookInfoMonster();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Reads a counted list of LookInfoMonster records. The prefix decides how many Deserialize calls
/// run.
/// </summary>
public static List<LookInfoMonster> ReadList_LookInfoMonster(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<LookInfoMonster> value = new List<LookInfoMonster>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_LookInfoMonster(s));
	}
	return value;
}

public static void Write_LookInfoMonster(BinaryWriter s, LookInfoMonster value)
{
	value.Serialize(s);
}
/// <summary>
/// Writes a LookInfoMonster list so that ReadList_LookInfoMonster can rebuild it in the same order.
/// </summary>
public static void WriteList_LookInfoMonster(BinaryWriter s, List<LookInfoMonster> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one LookInfoPet from the stream through its own Deserialize.
/// </summary>
public static LookInfoPet Read_LookInfoPet(BinaryReader s)
{
	var t = new LookInfoPet();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of LookInfoPet records, following the same null-on-nonpositive rule as the other
/// list readers.
/// </summary>
public static List<LookInfoPet> ReadList_LookInfoPet(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<LookInfoPet> value = new List<LookInfoPet>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_LookInfoPet(s));
	}
	return value;
}

public static void Write_LookInfoPet(BinaryWriter s, LookInfoPet value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of LookInfoPet records.
/// </summary>
public static void WriteList_LookInfoPet(BinaryWriter s, List<LookInfoPet> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one LookInfoNpc from the stream through its own Deserialize.
/// </summary>
public static LookInfoNpc Read_LookInfoNpc(BinaryReader s)
{
	var t = new LookInfoNpc();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of LookInfoNpc records into a List presized to the count.
/// </summary>
public static List<LookInfoNpc> ReadList_LookInfoNpc(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<LookInfoNpc> value = new List<LookInfoNpc>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_LookInfoNpc(s));
	}
	return value;
}

public static void Write_LookInfoNpc(BinaryWriter s, LookInfoNpc value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of LookInfoNpc records, with the count prefix first.
/// </summary>
public static void WriteList_LookInfoNpc(BinaryWriter s, List<LookInfoNpc> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one BlockStatusChange from the stream through its own Deserialize.
/// </summary>
public static BlockStatusChange Read_BlockStatusChange(BinaryReader s)
{
	var t = new BlockStatusChange();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of BlockStatusChange records. A prefix of 1 reads exactly one record and returns a
/// one-item list.
/// </summary>
public static List<BlockStatusChange> ReadList_BlockStatusChange(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<BlockStatusChange> value = new List<BlockStatusChange>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_BlockStatusChange(s));
	}
	return value;
}

public static void Write_BlockStatusChange(BinaryWriter s, BlockStatusChange value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of BlockStatusChange records in index order.
/// </summary>
public static void WriteList_BlockStatusChange(BinaryWriter s, List<BlockStatusChange> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one MoneyChanges record from the stream through its own Deserialize.
/// </summary>
public static MoneyChanges Read_MoneyChanges(BinaryReader s)
{
	var t = new MoneyChanges();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of MoneyChanges records. The result is null, not empty, when nothing was written.
/// </summary>
public static List<MoneyChanges> ReadList_MoneyChanges(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<MoneyChanges> value = new List<MoneyChanges>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_MoneyChanges(s));
	}
	return value;
}

public static void Write_MoneyChanges(BinaryWriter s, MoneyChanges value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of MoneyChanges records.
/// </summary>
public static void WriteList_MoneyChanges(BinaryWriter s, List<MoneyChanges> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one MissionObjectInfo from the stream through its own Deserialize.
/// </summary>
public static MissionObjectInfo Read_MissionObjectInfo(BinaryReader s)
{
	var t = new MissionObjectInfo();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of MissionObjectInfo records.
/// </summary>
public static List<MissionObjectInfo> ReadList_MissionObjectInfo(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<MissionObjectInfo> value = new List<MissionObjectInfo>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_MissionObjectInfo(s));
	}
	return value;
}

public static void Write_MissionObjectInfo(BinaryWriter s, MissionObjectInfo value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of MissionObjectInfo records. The elements follow the count with no separators.
/// </summary>
public static void WriteList_MissionObjectInfo(BinaryWriter s, List<MissionObjectInfo> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one TaskUseItem from the stream through its own Deserialize.
/// </summary>
public static TaskUseItem Read_TaskUseItem(BinaryReader s)
{
	var t = new TaskUseItem();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of TaskUseItem records into a presized List.
/// </summary>
public static List<TaskUseItem> ReadList_TaskUseItem(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<TaskUseItem> value = new List<TaskUseItem>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_TaskUseItem(s));
	}
	return value;
}

public static void Write_TaskUseItem(BinaryWriter s, TaskUseItem value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of TaskUseItem records.
/// </summary>
public static void WriteList_TaskUseItem(BinaryWriter s, List<TaskUseItem> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one CopyObj from the stream through its own Deserialize.
/// </summary>
public static CopyObj Read_CopyObj(BinaryReader s)
{
	var t = new CopyObj();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of CopyObj records, in the order they were written.
/// </summary>
public static List<CopyObj> ReadList_CopyObj(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<CopyObj> value = new List<CopyObj>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_CopyObj(s));
	}
	return value;
}

public static void Write_CopyObj(BinaryWriter s, CopyObj value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of CopyObj records.
/// </summary>
public static void WriteList_CopyObj(BinaryWriter s, List<CopyObj> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one CopyMapDropItem from the stream through its own Deserialize.
/// </summary>
public static CopyMapDropItem Read_CopyMapDropItem(BinaryReader s)
{
	var t = new CopyMapDropItem();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of CopyMapDropItem records. A negative prefix returns null and leaves the stream
/// just after the prefix.
/// </summary>
public static List<CopyMapDropItem> ReadList_CopyMapDropItem(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<CopyMapDropItem> value = new List<CopyMapDropItem>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_CopyMapDropItem(s));
	}
	return value;
}

public static void Write_CopyMapDropItem(BinaryWriter s, CopyMapDropItem value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of CopyMapDropItem records.
/// </summary>
public static void WriteList_CopyMapDropItem(BinaryWriter s, List<CopyMapDropItem> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one CoinData from the stream through its own Deserialize.
/// </summary>
public static CoinData Read_CoinData(BinaryReader s)
{
	var t = new CoinData();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of CoinData records.
/// </summary>
public static List<CoinData> ReadList_CoinData(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<CoinData> value = new List<CoinData>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_CoinData(s));
	}
	return value;
}

public static void Write_CoinData(BinaryWriter s, CoinData value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of CoinData records. Null becomes a bare zero count.
/// </summary>
public static void WriteList_CoinData(BinaryWriter s, List<CoinData> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one NoticeInfo from the stream through its own Deserialize.
/// </summary>
public static NoticeInfo Read_NoticeInfo(BinaryReader s)
{
	var t = new NoticeInfo();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of NoticeInfo records into a List presized to the count.
/// </summary>
public static List<NoticeInfo> ReadList_NoticeInfo(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<NoticeInfo> value = new List<NoticeInfo>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_NoticeInfo(s));
	}
	return value;
}

public static void Write_NoticeInfo(BinaryWriter s, NoticeInfo value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of NoticeInfo records.
/// </summary>
public static void WriteList_NoticeInfo(BinaryWriter s, List<NoticeInfo> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one CopyMapStatHurt from the stream through its own Deserialize.
/// </summary>
public static CopyMapStatHurt Read_CopyMapStatHurt(BinaryReader s)
{
	var t = new CopyMapStatHurt();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of CopyMapStatHurt records.
/// </summary>
public static List<CopyMapStatHurt> ReadList_CopyMapStatHurt(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<CopyMapStatHurt> value = new List<CopyMapStatHurt>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_CopyMapStatHurt(s));
	}
	return value;
}

public static void Write_CopyMapStatHurt(BinaryWriter s, CopyMapStatHurt value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of CopyMapStatHurt records in index order.
/// </summary>
public static void WriteList_CopyMapStatHurt(BinaryWriter s, List<CopyMapStatHurt> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one UpdateReward from the stream through its own Deserialize.
/// </summary>
public static UpdateReward Read_UpdateReward(BinaryReader s)
{
	var t = new UpdateReward();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of UpdateReward records.
/// </summary>
public static List<UpdateReward> ReadList_UpdateReward(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<UpdateReward> value = new List<UpdateReward>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_UpdateReward(s));
	}
	return value;
}

public static void Write_UpdateReward(BinaryWriter s, UpdateReward value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of UpdateReward records.
/// </summary>
public static void WriteList_UpdateReward(BinaryWriter s, List<UpdateReward> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one RewardUpdateResource from the stream through its own Deserialize.
/// </summary>
public static RewardUpdateResource Read_RewardUpdateResource(BinaryReader s)
{
	var t = new RewardUpdateResource();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of RewardUpdateResource records.
/// </summary>
public static List<RewardUpdateResource> ReadList_RewardUpdateResource(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<RewardUpdateResource> value = new List<RewardUpdateResource>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_RewardUpdateResource(s));
	}
	return value;
}

public static void Write_RewardUpdateResource(BinaryWriter s, RewardUpdateResource value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of RewardUpdateResource records.
/// </summary>
public static void WriteList_RewardUpdateResource(BinaryWriter s, List<RewardUpdateResource> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one pushItem from the stream through its own Deserialize.
/// </summary>
public static pushItem Read_pushItem(BinaryReader s)
{
	var t = new pushItem();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of pushItem records. A zero prefix yields null.
/// </summary>
public static List<pushItem> ReadList_pushItem(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<pushItem> value = new List<pushItem>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_pushItem(s));
	}
	return value;
}

public static void Write_pushItem(BinaryWriter s, pushItem value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of pushItem records.
/// </summary>
public static void WriteList_pushItem(BinaryWriter s, List<pushItem> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one lotteryForTowerNotice from the stream through its own Deserialize.
/// </summary>
public static lotteryForTowerNotice Read_lotteryForTowerNotice(BinaryReader s)
{
	var t = new lotteryForTowerNotice();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of lotteryForTowerNotice records.
/// </summary>
public static List<lotteryForTowerNotice> ReadList_lotteryForTowerNotice(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<lotteryForTowerNotice> value = new List<lotteryForTowerNotice>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_lotteryForTowerNotice(s));
	}
	return value;
}

public static void Write_lotteryForTowerNotice(BinaryWriter s, lotteryForTowerNotice value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of lotteryForTowerNotice records.
/// </summary>
public static void WriteList_lotteryForTowerNotice(BinaryWriter s, List<lotteryForTowerNotice> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one lotteryForToweItem from the stream through its own Deserialize. The type name is used
/// as it stands.
/// </summary>
public static lotteryForToweItem Read_lotteryForToweItem(BinaryReader s)
{
	var t = new lotteryForToweItem();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of lotteryForToweItem records.
/// </summary>
public static List<lotteryForToweItem> ReadList_lotteryForToweItem(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<lotteryForToweItem> value = new List<lotteryForToweItem>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_lotteryForToweItem(s));
	}
	return value;
}

public static void Write_lotteryForToweItem(BinaryWriter s, lotteryForToweItem value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of lotteryForToweItem records.
/// </summary>
public static void WriteList_lotteryForToweItem(BinaryWriter s, List<lotteryForToweItem> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one lottery_award_item_info from the stream through its own Deserialize.
/// </summary>
public static lottery_award_item_info Read_lottery_award_item_info(BinaryReader s)
{
	var t = new lottery_award_item_info();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of lottery_award_item_info records.
/// </summary>
public static List<lottery_award_item_info> ReadList_lottery_award_item_info(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<lottery_award_item_info> value = new List<lottery_award_item_info>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_lottery_award_item_info(s));
	}
	return value;
}

public static void Write_lottery_award_item_info(BinaryWriter s, lottery_award_item_info value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of lottery_award_item_info records.
/// </summary>
public static void WriteList_lottery_award_item_info(BinaryWriter s, List<lottery_award_item_info> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one lsbattlefield_rank from the stream through its own Deserialize.
/// </summary>
public static lsbattlefield_rank Read_lsbattlefield_rank(BinaryReader s)
{
	var t = new lsbattlefield_rank();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of lsbattlefield_rank records, in the order they were written.
/// </summary>
public static List<lsbattlefield_rank> ReadList_lsbattlefield_rank(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<lsbattlefield_rank> value = new List<lsbattlefield_rank>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_lsbattlefield_rank(s));
	}
	return value;
}

public static void Write_lsbattlefield_rank(BinaryWriter s, lsbattlefield_rank value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of lsbattlefield_rank records.
/// </summary>
public static void WriteList_lsbattlefield_rank(BinaryWriter s, List<lsbattlefield_rank> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one lsbattlefield_award from the stream through its own Deserialize.
/// </summary>
public static lsbattlefield_award Read_lsbattlefield_award(BinaryReader s)
{
	var t = new lsbattlefield_award();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of lsbattlefield_award records.
/// </summary>
public static List<lsbattlefield_award> ReadList_lsbattlefield_award(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<lsbattlefield_award> value = new List<lsbattlefield_award>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_lsbattlefield_award(s));
	}
	return value;
}

public static void Write_lsbattlefield_award(BinaryWriter s, lsbattlefield_award value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of lsbattlefield_award records.
/// </summary>
public static void WriteList_lsbattlefield_award(BinaryWriter s, List<lsbattlefield_award> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one CrossRoleBase from the stream through its own Deserialize.
/// </summary>
public static CrossRoleBase Read_CrossRoleBase(BinaryReader s)
{
	var t = new CrossRoleBase();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of CrossRoleBase records.
/// </summary>
public static List<CrossRoleBase> ReadList_CrossRoleBase(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<CrossRoleBase> value = new List<CrossRoleBase>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_CrossRoleBase(s));
	}
	return value;
}

public static void Write_CrossRoleBase(BinaryWriter s, CrossRoleBase value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of CrossRoleBase records.
/// </summary>
public static void WriteList_CrossRoleBase(BinaryWriter s, List<CrossRoleBase> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one RaceTeamBase from the stream through its own Deserialize.
/// </summary>
public static RaceTeamBase Read_RaceTeamBase(BinaryReader s)
{
	var t = new RaceTeamBase();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of RaceTeamBase records.
/// </summary>
public static List<RaceTeamBase> ReadList_RaceTeamBase(BinaryReader s)
{
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<RaceTeamBase> value = new List<RaceTeamBase>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_RaceTeamBase(s));
	}
	return value;
}

public static void Write_RaceTeamBase(BinaryWriter s, RaceTeamBase value)
{
	value.Serialize(s);
}
/// <summary>
/// Counted write of RaceTeamBase records.
/// </summary>
public static void WriteList_RaceTeamBase(BinaryWriter s, List<RaceTeamBase> value)
{
	if (value != null)
	{    Write_Int16(s, (Int16)value.Count);
		for (int i = 0; i < value.Count; ++i)
		{
			value[i].Serialize(s);
		}
	}	else
	{
		Write_Int16(s, 0);
	}
}

/// <summary>
/// Builds one RaceTeamItem from the stream through its own Deserialize.
/// </summary>
public static RaceTeamItem Read_RaceTeamItem(BinaryReader s)
{
	var t = new RaceTeamItem();
	t.Deserialize(s);
	return t;
}

/// <summary>
/// Counted read of RaceTeamItem records. For example, a prefix of 2 yields two RaceTeamItem reads
/// and a two-item List, while 0 yields null.
/// </summary>
public static List<RaceTeamItem> ReadList_RaceTeamItem(BinaryReader s)
{
	// If the stream ends before the two count bytes, ReadInt16 throws EndOfStreamException, and no
	// list is returned.
	Int16 nLen = s.ReadInt16();
	if (nLen <= 0)
	{
		return null;
	}
	List<RaceTeamItem> value = new List<RaceTeamItem>(nLen);
	for (Int16 i = 0; i < nLen; i++)
	{
		value.Add(Read_RaceTeamItem(s));
	}
	return value;
}
	}
}
