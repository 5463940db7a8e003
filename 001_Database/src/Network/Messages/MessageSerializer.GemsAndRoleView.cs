/*
 * Reads and writes message types to and from binary streams with one pattern repeated per type: a
 * single-element reader, a list reader, a single-element writer and a list writer. A single
 * element is written by its own Serialize and read back by creating a new instance and calling its
 * Deserialize, so those two methods must agree byte for byte. Lists are framed by a 16-bit count
 * placed before the elements, and the reader uses that count to know how many elements to pull.
 * Null lists and empty lists both go out as a count of zero and both come back as null.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Network.Messages;
namespace Network.Messages
{
public partial class MessageSerializer
{
	/// <summary>
	/// Reads the Int16 count header, then reads that many elements through Read_EquipStarLevel in
	/// stream order; for a header of 3 the loop runs i = 0, 1, 2 and returns a list of three.
	/// </summary>
	public static List<EquipStarLevel> ReadList_EquipStarLevel(BinaryReader s)
	{
		short count = s.ReadInt16();
		// A count of zero, or any negative count, yields null rather than an empty list, so
		// callers must check for null even when the writer sent an empty list.
		if (count <= 0)
		{
			return null;
		}
		// Capacity is taken from the header so the list never grows while filling; after the check
		// above it lies between 1 and 32767, and widening short to int loses nothing.
		List<EquipStarLevel> list = new List<EquipStarLevel>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_EquipStarLevel(s));
		}
		return list;
	}

	/// <summary>
	/// Hands off to the element's own Serialize with no header or presence flag, so whoever reads
	/// it back must already know an element is there; a null value throws NullReferenceException.
	/// </summary>
	public static void Write_EquipStarLevel(BinaryWriter s, EquipStarLevel value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Writes the count, then each element's payload back to back with no separators, so the reader
	/// depends on each Deserialize consuming exactly the bytes its Serialize produced.
	/// </summary>
	public static void WriteList_EquipStarLevel(BinaryWriter s, List<EquipStarLevel> value)
	{
		if (value != null)
		{
			// The cast keeps only the low 16 bits of Count; with 40000 elements the header becomes
			// -25536, which ReadList_EquipStarLevel turns into null while the 40000 payloads still
			// follow it in the stream.
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				// Elements are serialized directly rather than through Write_EquipStarLevel; a
				// null entry throws here, after the count header and any earlier elements have
				// already been written.
				value[i].Serialize(s);
			}
		}
		else
		{
			// A null list is encoded as count zero, the same bytes an empty list produces, so the
			// reader cannot tell the two apart.
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Creates a fresh instance on every call and lets its Deserialize fill it from the current
	/// stream position, leaving the reader just past the element; the result is never null unless
	/// Deserialize throws.
	/// </summary>
	public static EquipUpStarInfo Read_EquipUpStarInfo(BinaryReader s)
	{
		EquipUpStarInfo equipUpStarInfo = new EquipUpStarInfo();
		equipUpStarInfo.Deserialize(s);
		return equipUpStarInfo;
	}

	/// <summary>
	/// The header is read with BinaryReader.ReadInt16 while the writers emit it through
	/// Write_Int16, so both must use the same 16-bit encoding or every list is misread.
	/// </summary>
	public static List<EquipUpStarInfo> ReadList_EquipUpStarInfo(BinaryReader s)
	{
		// If the stream ends before the two header bytes, ReadInt16 throws EndOfStreamException
		// and no list is returned.
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<EquipUpStarInfo> list = new List<EquipUpStarInfo>((int)count);
		// Elements are read strictly in order; if one Deserialize reads too few or too many bytes,
		// every later element and whatever follows the list is read from the wrong offset.
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_EquipUpStarInfo(s));
		}
		return list;
	}

	/// <summary>
	/// Writes nothing but the element's payload, the exact counterpart of Read_EquipUpStarInfo.
	/// </summary>
	public static void Write_EquipUpStarInfo(BinaryWriter s, EquipUpStarInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Pairs with ReadList_EquipUpStarInfo: a list of two elements gives header 2 and two payloads,
	/// which the reader restores as a two-element list in the same order.
	/// </summary>
	public static void WriteList_EquipUpStarInfo(BinaryWriter s, List<EquipUpStarInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// The local variable has the same name as its type, which C# allows; in the first line the new
	/// expression refers to the type, and in the call below the name refers to the variable.
	/// </summary>
	public static starCostItem Read_starCostItem(BinaryReader s)
	{
		starCostItem starCostItem = new starCostItem();
		starCostItem.Deserialize(s);
		return starCostItem;
	}

	/// <summary>
	/// Returns a new list on each call, owned by the caller; reading the same stream position twice
	/// is not possible because the reader has already advanced.
	/// </summary>
	public static List<starCostItem> ReadList_starCostItem(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		// The preallocation trusts the header; a header of 32767 reserves that many slots before
		// any element has been read.
		List<starCostItem> list = new List<starCostItem>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_starCostItem(s));
		}
		return list;
	}

	public static void Write_starCostItem(BinaryWriter s, starCostItem value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Traced with an empty list: Count is 0, so the header written is 0, the loop body never runs,
	/// and the matching reader returns null.
	/// </summary>
	public static void WriteList_starCostItem(BinaryWriter s, List<starCostItem> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				// Index order here is the order the reader restores, so the list order on both
				// sides of the stream is preserved.
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Like every single-element reader in this class, it takes no count or flag, so it always
	/// consumes one element's worth of bytes.
	/// </summary>
	public static GemEmbedInfo Read_GemEmbedInfo(BinaryReader s)
	{
		GemEmbedInfo gemEmbedInfo = new GemEmbedInfo();
		gemEmbedInfo.Deserialize(s);
		return gemEmbedInfo;
	}

	/// <summary>
	/// A header of 1 reads exactly one GemEmbedInfo and returns a single-element list rather than
	/// the bare element.
	/// </summary>
	public static List<GemEmbedInfo> ReadList_GemEmbedInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<GemEmbedInfo> list = new List<GemEmbedInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_GemEmbedInfo(s));
		}
		return list;
	}

	public static void Write_GemEmbedInfo(BinaryWriter s, GemEmbedInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// A null list and a list with zero elements take the same branch in effect: both leave only a
	/// zero count in the stream.
	/// </summary>
	public static void WriteList_GemEmbedInfo(BinaryWriter s, List<GemEmbedInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// The element's Deserialize decides how many bytes are consumed; this method adds no framing
	/// of its own.
	/// </summary>
	public static EquipGemInfo Read_EquipGemInfo(BinaryReader s)
	{
		EquipGemInfo equipGemInfo = new EquipGemInfo();
		equipGemInfo.Deserialize(s);
		return equipGemInfo;
	}

	/// <summary>
	/// Any exception thrown by an element's Deserialize propagates out of the loop, and the partly
	/// filled list is discarded.
	/// </summary>
	public static List<EquipGemInfo> ReadList_EquipGemInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<EquipGemInfo> list = new List<EquipGemInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_EquipGemInfo(s));
		}
		return list;
	}

	public static void Write_EquipGemInfo(BinaryWriter s, EquipGemInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Write side of ReadList_EquipGemInfo; the header and the elements must be written in this
	/// order, since the reader needs the count before it can read any element.
	/// </summary>
	public static void WriteList_EquipGemInfo(BinaryWriter s, List<EquipGemInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Same construct-then-deserialize pattern as the other single-element readers; the returned
	/// object is independent of any previously read one.
	/// </summary>
	public static PayItemOfExchange Read_PayItemOfExchange(BinaryReader s)
	{
		PayItemOfExchange payItemOfExchange = new PayItemOfExchange();
		payItemOfExchange.Deserialize(s);
		return payItemOfExchange;
	}

	/// <summary>
	/// Negative headers, such as one produced by a list of more than 32767 elements, are treated
	/// the same as zero and produce null.
	/// </summary>
	public static List<PayItemOfExchange> ReadList_PayItemOfExchange(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<PayItemOfExchange> list = new List<PayItemOfExchange>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_PayItemOfExchange(s));
		}
		return list;
	}

	public static void Write_PayItemOfExchange(BinaryWriter s, PayItemOfExchange value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// With three elements the stream holds header 3 followed by three payloads, and nothing marks
	/// where the list ends besides the count.
	/// </summary>
	public static void WriteList_PayItemOfExchange(BinaryWriter s, List<PayItemOfExchange> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one ExchangeResource from the current position and returns it.
	/// </summary>
	public static ExchangeResource Read_ExchangeResource(BinaryReader s)
	{
		ExchangeResource exchangeResource = new ExchangeResource();
		exchangeResource.Deserialize(s);
		return exchangeResource;
	}

	public static List<ExchangeResource> ReadList_ExchangeResource(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<ExchangeResource> list = new List<ExchangeResource>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_ExchangeResource(s));
		}
		return list;
	}

	public static void Write_ExchangeResource(BinaryWriter s, ExchangeResource value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Each element's Serialize is called exactly once, in index order from 0 to Count minus one.
	/// </summary>
	public static void WriteList_ExchangeResource(BinaryWriter s, List<ExchangeResource> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookWakeInfo via its own Deserialize.
	/// </summary>
	public static LookWakeInfo Read_LookWakeInfo(BinaryReader s)
	{
		LookWakeInfo lookWakeInfo = new LookWakeInfo();
		lookWakeInfo.Deserialize(s);
		return lookWakeInfo;
	}

	public static List<LookWakeInfo> ReadList_LookWakeInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookWakeInfo> list = new List<LookWakeInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookWakeInfo(s));
		}
		return list;
	}

	public static void Write_LookWakeInfo(BinaryWriter s, LookWakeInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// For a null list only the zero header is written, so a following field in the same message
	/// starts two header bytes later, matching what the reader consumes for a zero count.
	/// </summary>
	public static void WriteList_LookWakeInfo(BinaryWriter s, List<LookWakeInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookGemInfo from the stream.
	/// </summary>
	public static LookGemInfo Read_LookGemInfo(BinaryReader s)
	{
		LookGemInfo lookGemInfo = new LookGemInfo();
		lookGemInfo.Deserialize(s);
		return lookGemInfo;
	}

	public static List<LookGemInfo> ReadList_LookGemInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookGemInfo> list = new List<LookGemInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookGemInfo(s));
		}
		return list;
	}

	public static void Write_LookGemInfo(BinaryWriter s, LookGemInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Writing and reading must agree on whether this list is present; the header is always
	/// written, even for null, so the reader can always read it.
	/// </summary>
	public static void WriteList_LookGemInfo(BinaryWriter s, List<LookGemInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookPetEquipInfo from the stream.
	/// </summary>
	public static LookPetEquipInfo Read_LookPetEquipInfo(BinaryReader s)
	{
		LookPetEquipInfo lookPetEquipInfo = new LookPetEquipInfo();
		lookPetEquipInfo.Deserialize(s);
		return lookPetEquipInfo;
	}

	public static List<LookPetEquipInfo> ReadList_LookPetEquipInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookPetEquipInfo> list = new List<LookPetEquipInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookPetEquipInfo(s));
		}
		return list;
	}

	public static void Write_LookPetEquipInfo(BinaryWriter s, LookPetEquipInfo value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Counts from 32768 upward overflow the Int16 header, as traced for WriteList_EquipStarLevel.
	/// </summary>
	public static void WriteList_LookPetEquipInfo(BinaryWriter s, List<LookPetEquipInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookPetSkill via its Deserialize.
	/// </summary>
	public static LookPetSkill Read_LookPetSkill(BinaryReader s)
	{
		LookPetSkill lookPetSkill = new LookPetSkill();
		lookPetSkill.Deserialize(s);
		return lookPetSkill;
	}

	public static List<LookPetSkill> ReadList_LookPetSkill(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookPetSkill> list = new List<LookPetSkill>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookPetSkill(s));
		}
		return list;
	}

	public static void Write_LookPetSkill(BinaryWriter s, LookPetSkill value)
	{
		value.Serialize(s);
	}

	/// <summary>
	/// Element payloads are not length-prefixed, so a change to LookPetSkill's Serialize must be
	/// matched in its Deserialize.
	/// </summary>
	public static void WriteList_LookPetSkill(BinaryWriter s, List<LookPetSkill> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookPetInfo from the stream.
	/// </summary>
	public static LookPetInfo Read_LookPetInfo(BinaryReader s)
	{
		LookPetInfo lookPetInfo = new LookPetInfo();
		lookPetInfo.Deserialize(s);
		return lookPetInfo;
	}

	public static List<LookPetInfo> ReadList_LookPetInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookPetInfo> list = new List<LookPetInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookPetInfo(s));
		}
		return list;
	}

	public static void Write_LookPetInfo(BinaryWriter s, LookPetInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_LookPetInfo(BinaryWriter s, List<LookPetInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one LookGodWeaponInfo from the stream.
	/// </summary>
	public static LookGodWeaponInfo Read_LookGodWeaponInfo(BinaryReader s)
	{
		LookGodWeaponInfo lookGodWeaponInfo = new LookGodWeaponInfo();
		lookGodWeaponInfo.Deserialize(s);
		return lookGodWeaponInfo;
	}

	public static List<LookGodWeaponInfo> ReadList_LookGodWeaponInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<LookGodWeaponInfo> list = new List<LookGodWeaponInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_LookGodWeaponInfo(s));
		}
		return list;
	}

	public static void Write_LookGodWeaponInfo(BinaryWriter s, LookGodWeaponInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_LookGodWeaponInfo(BinaryWriter s, List<LookGodWeaponInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one RPView_FashionInfo; the local variable's name differs from the type only by its
	/// first letter's case.
	/// </summary>
	public static RPView_FashionInfo Read_RPView_FashionInfo(BinaryReader s)
	{
		RPView_FashionInfo rPView_FashionInfo = new RPView_FashionInfo();
		rPView_FashionInfo.Deserialize(s);
		return rPView_FashionInfo;
	}

	public static List<RPView_FashionInfo> ReadList_RPView_FashionInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<RPView_FashionInfo> list = new List<RPView_FashionInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_RPView_FashionInfo(s));
		}
		return list;
	}

	public static void Write_RPView_FashionInfo(BinaryWriter s, RPView_FashionInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_RPView_FashionInfo(BinaryWriter s, List<RPView_FashionInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one RPView_AddProp from the stream.
	/// </summary>
	public static RPView_AddProp Read_RPView_AddProp(BinaryReader s)
	{
		RPView_AddProp rPView_AddProp = new RPView_AddProp();
		rPView_AddProp.Deserialize(s);
		return rPView_AddProp;
	}

	public static List<RPView_AddProp> ReadList_RPView_AddProp(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<RPView_AddProp> list = new List<RPView_AddProp>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_RPView_AddProp(s));
		}
		return list;
	}

	public static void Write_RPView_AddProp(BinaryWriter s, RPView_AddProp value)
	{
		value.Serialize(s);
	}

	public static void WriteList_RPView_AddProp(BinaryWriter s, List<RPView_AddProp> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one RPView_PetBaseInfo from the stream.
	/// </summary>
	public static RPView_PetBaseInfo Read_RPView_PetBaseInfo(BinaryReader s)
	{
		RPView_PetBaseInfo rPView_PetBaseInfo = new RPView_PetBaseInfo();
		rPView_PetBaseInfo.Deserialize(s);
		return rPView_PetBaseInfo;
	}

	public static List<RPView_PetBaseInfo> ReadList_RPView_PetBaseInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<RPView_PetBaseInfo> list = new List<RPView_PetBaseInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_RPView_PetBaseInfo(s));
		}
		return list;
	}

	public static void Write_RPView_PetBaseInfo(BinaryWriter s, RPView_PetBaseInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_RPView_PetBaseInfo(BinaryWriter s, List<RPView_PetBaseInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one RPView_AssistBattleInfo from the stream.
	/// </summary>
	public static RPView_AssistBattleInfo Read_RPView_AssistBattleInfo(BinaryReader s)
	{
		RPView_AssistBattleInfo rPView_AssistBattleInfo = new RPView_AssistBattleInfo();
		rPView_AssistBattleInfo.Deserialize(s);
		return rPView_AssistBattleInfo;
	}

	public static List<RPView_AssistBattleInfo> ReadList_RPView_AssistBattleInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<RPView_AssistBattleInfo> list = new List<RPView_AssistBattleInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_RPView_AssistBattleInfo(s));
		}
		return list;
	}

	public static void Write_RPView_AssistBattleInfo(BinaryWriter s, RPView_AssistBattleInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_RPView_AssistBattleInfo(BinaryWriter s, List<RPView_AssistBattleInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// As with starCostItem, the variable shares its type's name; the new expression binds to the
	/// type and the Deserialize call to the variable.
	/// </summary>
	public static washReturnItemInfo Read_washReturnItemInfo(BinaryReader s)
	{
		washReturnItemInfo washReturnItemInfo = new washReturnItemInfo();
		washReturnItemInfo.Deserialize(s);
		return washReturnItemInfo;
	}

	public static List<washReturnItemInfo> ReadList_washReturnItemInfo(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<washReturnItemInfo> list = new List<washReturnItemInfo>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_washReturnItemInfo(s));
		}
		return list;
	}

	public static void Write_washReturnItemInfo(BinaryWriter s, washReturnItemInfo value)
	{
		value.Serialize(s);
	}

	public static void WriteList_washReturnItemInfo(BinaryWriter s, List<washReturnItemInfo> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one AttackResultList as a single object through its own Deserialize, not through the
	/// Int16-counted list framing used by ReadList methods.
	/// </summary>
	public static AttackResultList Read_AttackResultList(BinaryReader s)
	{
		AttackResultList attackResultList = new AttackResultList();
		attackResultList.Deserialize(s);
		return attackResultList;
	}

	/// <summary>
	/// Reads a counted list of AttackResultList objects, each read through Read_AttackResultList.
	/// </summary>
	public static List<AttackResultList> ReadList_AttackResultList(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<AttackResultList> list = new List<AttackResultList>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_AttackResultList(s));
		}
		return list;
	}

	public static void Write_AttackResultList(BinaryWriter s, AttackResultList value)
	{
		value.Serialize(s);
	}

	public static void WriteList_AttackResultList(BinaryWriter s, List<AttackResultList> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one TurnBattleInit from the stream.
	/// </summary>
	public static TurnBattleInit Read_TurnBattleInit(BinaryReader s)
	{
		TurnBattleInit turnBattleInit = new TurnBattleInit();
		turnBattleInit.Deserialize(s);
		return turnBattleInit;
	}

	public static List<TurnBattleInit> ReadList_TurnBattleInit(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<TurnBattleInit> list = new List<TurnBattleInit>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_TurnBattleInit(s));
		}
		return list;
	}

	public static void Write_TurnBattleInit(BinaryWriter s, TurnBattleInit value)
	{
		value.Serialize(s);
	}

	public static void WriteList_TurnBattleInit(BinaryWriter s, List<TurnBattleInit> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one BeAttack from the stream.
	/// </summary>
	public static BeAttack Read_BeAttack(BinaryReader s)
	{
		BeAttack beAttack = new BeAttack();
		beAttack.Deserialize(s);
		return beAttack;
	}

	public static List<BeAttack> ReadList_BeAttack(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<BeAttack> list = new List<BeAttack>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_BeAttack(s));
		}
		return list;
	}

	public static void Write_BeAttack(BinaryWriter s, BeAttack value)
	{
		value.Serialize(s);
	}

	public static void WriteList_BeAttack(BinaryWriter s, List<BeAttack> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one TrunBattleResult from the stream.
	/// </summary>
	public static TrunBattleResult Read_TrunBattleResult(BinaryReader s)
	{
		TrunBattleResult trunBattleResult = new TrunBattleResult();
		trunBattleResult.Deserialize(s);
		return trunBattleResult;
	}

	public static List<TrunBattleResult> ReadList_TrunBattleResult(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<TrunBattleResult> list = new List<TrunBattleResult>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_TrunBattleResult(s));
		}
		return list;
	}

	public static void Write_TrunBattleResult(BinaryWriter s, TrunBattleResult value)
	{
		value.Serialize(s);
	}

	public static void WriteList_TrunBattleResult(BinaryWriter s, List<TrunBattleResult> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one Business from the stream.
	/// </summary>
	public static Business Read_Business(BinaryReader s)
	{
		Business business = new Business();
		business.Deserialize(s);
		return business;
	}

	public static List<Business> ReadList_Business(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<Business> list = new List<Business>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_Business(s));
		}
		return list;
	}

	public static void Write_Business(BinaryWriter s, Business value)
	{
		value.Serialize(s);
	}

	public static void WriteList_Business(BinaryWriter s, List<Business> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one CoinConsume from the stream.
	/// </summary>
	public static CoinConsume Read_CoinConsume(BinaryReader s)
	{
		CoinConsume coinConsume = new CoinConsume();
		coinConsume.Deserialize(s);
		return coinConsume;
	}

	public static List<CoinConsume> ReadList_CoinConsume(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<CoinConsume> list = new List<CoinConsume>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_CoinConsume(s));
		}
		return list;
	}

	public static void Write_CoinConsume(BinaryWriter s, CoinConsume value)
	{
		value.Serialize(s);
	}

	public static void WriteList_CoinConsume(BinaryWriter s, List<CoinConsume> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one ActivityNum from the stream.
	/// </summary>
	public static ActivityNum Read_ActivityNum(BinaryReader s)
	{
		ActivityNum activityNum = new ActivityNum();
		activityNum.Deserialize(s);
		return activityNum;
	}

	public static List<ActivityNum> ReadList_ActivityNum(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<ActivityNum> list = new List<ActivityNum>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_ActivityNum(s));
		}
		return list;
	}

	public static void Write_ActivityNum(BinaryWriter s, ActivityNum value)
	{
		value.Serialize(s);
	}

	public static void WriteList_ActivityNum(BinaryWriter s, List<ActivityNum> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one ActivitySuccessItem from the stream.
	/// </summary>
	public static ActivitySuccessItem Read_ActivitySuccessItem(BinaryReader s)
	{
		ActivitySuccessItem activitySuccessItem = new ActivitySuccessItem();
		activitySuccessItem.Deserialize(s);
		return activitySuccessItem;
	}

	public static List<ActivitySuccessItem> ReadList_ActivitySuccessItem(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<ActivitySuccessItem> list = new List<ActivitySuccessItem>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_ActivitySuccessItem(s));
		}
		return list;
	}

	public static void Write_ActivitySuccessItem(BinaryWriter s, ActivitySuccessItem value)
	{
		value.Serialize(s);
	}

	public static void WriteList_ActivitySuccessItem(BinaryWriter s, List<ActivitySuccessItem> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one DialItem from the stream.
	/// </summary>
	public static DialItem Read_DialItem(BinaryReader s)
	{
		DialItem dialItem = new DialItem();
		dialItem.Deserialize(s);
		return dialItem;
	}

	public static List<DialItem> ReadList_DialItem(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<DialItem> list = new List<DialItem>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_DialItem(s));
		}
		return list;
	}

	public static void Write_DialItem(BinaryWriter s, DialItem value)
	{
		value.Serialize(s);
	}

	public static void WriteList_DialItem(BinaryWriter s, List<DialItem> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one DialCost from the stream.
	/// </summary>
	public static DialCost Read_DialCost(BinaryReader s)
	{
		DialCost dialCost = new DialCost();
		dialCost.Deserialize(s);
		return dialCost;
	}

	/// <summary>
	/// A header of 0 returns null; a header of 2 reads two DialCost payloads in sequence.
	/// </summary>
	public static List<DialCost> ReadList_DialCost(BinaryReader s)
	{
		short count = s.ReadInt16();
		if (count <= 0)
		{
			return null;
		}
		List<DialCost> list = new List<DialCost>((int)count);
		for (int i = 0; i < (int)count; i++)
		{
			list.Add(MessageSerializer.Read_DialCost(s));
		}
		return list;
	}

	public static void Write_DialCost(BinaryWriter s, DialCost value)
	{
		value.Serialize(s);
	}

	public static void WriteList_DialCost(BinaryWriter s, List<DialCost> value)
	{
		if (value != null)
		{
			MessageSerializer.Write_Int16(s, (short)value.Count);
			for (int i = 0; i < value.Count; i++)
			{
				value[i].Serialize(s);
			}
		}
		else
		{
			MessageSerializer.Write_Int16(s, 0);
		}
	}

	/// <summary>
	/// Reads one DialReward by constructing it and letting its Deserialize consume its bytes,
	/// leaving the reader positioned after the element.
	/// </summary>
	public static DialReward Read_DialReward(BinaryReader s)
	{
		DialReward dialReward = new DialReward();
		dialReward.Deserialize(s);
		return dialReward;
	}
}
}
