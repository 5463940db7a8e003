/*
 * Binary wire layouts for rune messages (grid, rune list, suit, embed, melt, cast, compound,
 * tips), plus player variant, bit-variant and sign-in records. Each class writes or reads its
 * fields in sequence through MessageSerializer helpers. Nested records are reached through the
 * matching Write_/Read_ and list helpers, so one call walks the whole tree: RuneBaseProp sits
 * inside RuneRandProp, and both sit inside RuneInfo. Message classes that only read offer a static
 * Create that builds the object and fills it from a BinaryReader, while write-only messages have
 * just Serialize. Every Serialize and Deserialize returns the bytes handled as the change in
 * BaseStream.Position, so the stream must support Position.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Network;


namespace Network.Messages
{
	/// <summary>
	/// Read-only message whose wire order is owner byte, then current UInt16, then maximum UInt16.
	/// A sender using any other order would shift every value by field width.
	/// </summary>
	public class GS2U_RuneGrid : BaseMessage
	{
		/// <summary>
		/// Must stay equal to the value GetId returns. Changing one without the other gives the
		/// class two different identities depending on which is consulted.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_RuneGrid;

		/// <summary>
		/// Constructs an instance and fills it from the reader's current position. The byte count
		/// returned by Deserialize is discarded, and the reader is left just past this message's
		/// fields.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneGrid o = new GS2U_RuneGrid();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneGrid;
		}

		public override int Deserialize(BinaryReader reader)
		{
			// Position before the first read. The byte count is the difference after the last
			// read, e.g. 40 before and 45 after returns 5.
			var oldPosition = reader.BaseStream.Position;

			m_ownerID = MessageSerializer.Read_Byte(reader);
			m_cur = MessageSerializer.Read_UInt16(reader);
			m_max = MessageSerializer.Read_UInt16(reader);

			// The long difference is narrowed to int, which holds as long as one message spans
			// fewer than int.MaxValue bytes.
			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public byte m_ownerID;
		public UInt16 m_cur;
		public UInt16 m_max;
	}

	/// <summary>
	/// Write-only request: one owner byte followed by a UInt16 count, in that order.
	/// </summary>
	public class U2GS_OpenRuneGrid : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_OpenRuneGrid;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_OpenRuneGrid;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_ownerID);
			MessageSerializer.Write_UInt16(writer, m_openNumber);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public byte m_ownerID;
		public UInt16 m_openNumber;
	}

	/// <summary>
	/// Has both Serialize and Deserialize. Its single field, a list of UInt64 unique IDs, must be
	/// written and read the same way so a round trip gives back the same list.
	/// </summary>
	public class DeleteRunes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_DeleteRunes;

		public static BaseMessage Create(BinaryReader s)
		{
			DeleteRunes o = new DeleteRunes();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_DeleteRunes;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_UInt64(writer, m_runeUIDS);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeUIDS = MessageSerializer.ReadList_UInt64(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public List<ulong> m_runeUIDS;
	}

	/// <summary>
	/// Smallest shared record: a property byte, a calculation-type byte and a float, always in that
	/// order. RuneRandProp, RuneInfo (through its list), RuneSuitProp and GS2U_RuneCastProp all
	/// embed it, so changing this layout changes all of theirs.
	/// </summary>
	public class RuneBaseProp:SerializeAble
	{
		public byte m_prop; //    RoleProperty数值
		public byte m_calcType;
		public float m_value;

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_prop);
			MessageSerializer.Write_Byte(writer, m_calcType);
			MessageSerializer.Write_Single(writer, m_value);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_prop = MessageSerializer.Read_Byte(reader);
			m_calcType = MessageSerializer.Read_Byte(reader);
			m_value = MessageSerializer.Read_Single(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// The nested RuneBaseProp is written first through Write_RuneBaseProp, so its bytes come
	/// before the UInt32 index on the wire.
	/// </summary>
	public class RuneRandProp:SerializeAble
	{
		public RuneBaseProp m_prop;//随机出的属性
		public uint m_indexNumber;//上述属性在相应属性表中的索引编号

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_RuneBaseProp(writer, m_prop);
			MessageSerializer.Write_UInt32(writer, m_indexNumber);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_prop = MessageSerializer.Read_RuneBaseProp(reader);
			m_indexNumber = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Shared by the list, ack and tips messages: seven fixed fields followed by two
	/// variable-length lists. Because the lists come last, the record's total size is known only
	/// after both lists have been read.
	/// </summary>
	public class RuneInfo:SerializeAble
	{
		public ulong m_runeUID;
		public uint m_pos;
		public uint m_runeID;
		public byte m_level;
		public uint m_exp;
		public bool m_isBind;//是否绑定
		public uint m_validSecond;//有效时间。如果为0代表永久有效
		public List<RuneBaseProp> m_baseProps;//基础属性.可能为空
		public List<RuneRandProp> m_randProps;//随机属性。可能为空

		/// <summary>
		/// This write order defines the wire format, and Deserialize below reads the same nine
		/// fields in the same order. A new field must be added to both methods at the same
		/// position, or every later field is misread.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_runeUID);
			MessageSerializer.Write_UInt32(writer, m_pos);
			MessageSerializer.Write_UInt32(writer, m_runeID);
			MessageSerializer.Write_Byte(writer, m_level);
			MessageSerializer.Write_UInt32(writer, m_exp);
			MessageSerializer.Write_Boolean(writer, m_isBind);
			MessageSerializer.Write_UInt32(writer, m_validSecond);
			MessageSerializer.WriteList_RuneBaseProp(writer, m_baseProps);
			MessageSerializer.WriteList_RuneRandProp(writer, m_randProps);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeUID = MessageSerializer.Read_UInt64(reader);
			m_pos = MessageSerializer.Read_UInt32(reader);
			m_runeID = MessageSerializer.Read_UInt32(reader);
			m_level = MessageSerializer.Read_Byte(reader);
			m_exp = MessageSerializer.Read_UInt32(reader);
			m_isBind = MessageSerializer.Read_Boolean(reader);
			m_validSecond = MessageSerializer.Read_UInt32(reader);
			m_baseProps = MessageSerializer.ReadList_RuneBaseProp(reader);
			m_randProps = MessageSerializer.ReadList_RuneRandProp(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

	}
	/// <summary>
	/// Read-only message holding nothing but a RuneInfo list, so its size is entirely set by that
	/// list.
	/// </summary>
	public class GS2U_RuneInfoList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneInfoList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneInfoList o = new GS2U_RuneInfoList();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneInfoList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeList = MessageSerializer.ReadList_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public List<RuneInfo> m_runeList;
	}

	/// <summary>
	/// Reads the target role ID before the list, even though the fields are declared in the other
	/// order. Declaration order has no effect on the wire; only the read order below does.
	/// </summary>
	public class GS2U_RPRuneInfoList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RPRuneInfoList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RPRuneInfoList o = new GS2U_RPRuneInfoList();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RPRuneInfoList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_targetRoleID = MessageSerializer.Read_UInt64(reader);
			m_runeList = MessageSerializer.ReadList_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public List<RuneInfo> m_runeList;
		public UInt64 m_targetRoleID;
	}



	/// <summary>
	/// Sends its owner ID as a UInt32, where the grid messages use a single byte for their owner.
	/// The width written here is what the receiver has to read.
	/// </summary>
	public class U2GS_RequestSuitProp : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestSuitProp;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestSuitProp;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_ownerID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public uint m_ownerID;
	}

	/// <summary>
	/// Puts the property list first and the fixed fields after it, so a reader cannot reach the
	/// suit ID without consuming the whole list. The UInt32 owner ID matches the width sent by
	/// U2GS_RequestSuitProp.
	/// </summary>
	public class RuneSuitProp:SerializeAble
	{
		public List<RuneBaseProp> m_props;
		public uint m_suitID;//套装类型ID
		public byte m_suitNum;//穿戴符文的数量， <2 则均为null
		public uint m_ownerID;//拥有者ID（Course）

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_RuneBaseProp(writer, m_props);
			MessageSerializer.Write_UInt32(writer, m_suitID);
			MessageSerializer.Write_Byte(writer, m_suitNum);
			MessageSerializer.Write_UInt32(writer, m_ownerID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_props = MessageSerializer.ReadList_RuneBaseProp(reader);
			m_suitID = MessageSerializer.Read_UInt32(reader);
			m_suitNum = MessageSerializer.Read_Byte(reader);
			m_ownerID = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

	}

	public class GS2U_RuneSuitPropList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneSuitPropList;

		public List<RuneSuitProp> m_suitProps;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneSuitPropList o = new GS2U_RuneSuitPropList();
            o.Deserialize(s);
            return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneSuitPropList;
		}

		/// <summary>
		/// Reads a list whose elements each carry their own nested RuneBaseProp list, so the total
		/// size depends on two levels of list content.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_suitProps = MessageSerializer.ReadList_RuneSuitProp(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Sends only rune unique IDs, while GS2U_RuneEmbedOffAck reads back full RuneInfo records
	/// rather than IDs.
	/// </summary>
	public class U2GS_RuneEmbedOff : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RuneEmbedOff;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RuneEmbedOff;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_UInt64(writer, m_runeUIDs);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public List<ulong> m_runeUIDs;
	}


	public class GS2U_RuneEmbedOffAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneEmbedOffAck;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneEmbedOffAck o = new GS2U_RuneEmbedOffAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneEmbedOffAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeList = MessageSerializer.ReadList_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public List<RuneInfo> m_runeList;
	}

	/// <summary>
	/// Writes the rune ID list before the UInt32 target ID, while GS2U_RuneEmbedOnAck reads its
	/// target ID before its list. The two layouts are independent, so neither order can be assumed
	/// from the other.
	/// </summary>
	public class RuneEmbedOn : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_RuneEmbedOn;

		public override MessageType GetId()
		{
			return MessageType.MSG_RuneEmbedOn;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_UInt64(writer, m_runeUIDs);
			MessageSerializer.Write_UInt32(writer, m_targetID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public List<ulong> m_runeUIDs;
		public uint m_targetID;
	}

	public class GS2U_RuneEmbedOnAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneEmbedOnAck;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneEmbedOnAck o = new GS2U_RuneEmbedOnAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneEmbedOnAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_targetID = MessageSerializer.Read_UInt32(reader);
			m_runeList = MessageSerializer.ReadList_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public uint m_targetID;
		public List<RuneInfo> m_runeList;
	}

	/// <summary>
	/// Writes the target rune UID first, then the list of material UIDs. A reader must take the
	/// fixed UInt64 before the list.
	/// </summary>
	public class U2GS_RuneMelt : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RuneMelt;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RuneMelt;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_targetRuneUID);
			MessageSerializer.WriteList_UInt64(writer, m_materialUIDS);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public ulong m_targetRuneUID;
		public List<ulong> m_materialUIDS;
	}

	/// <summary>
	/// Reads one full RuneInfo followed by a UInt64 list. GS2U_RuneCastAck uses the identical
	/// layout, so the same parsing applies to both.
	/// </summary>
	public class GS2U_RuneMeltAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneMeltAck;


		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneMeltAck o = new GS2U_RuneMeltAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneMeltAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeInfo = MessageSerializer.Read_RuneInfo(reader);
			m_runeUIDS = MessageSerializer.ReadList_UInt64(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public RuneInfo m_runeInfo;
		public List<ulong> m_runeUIDS;
	}
	/// <summary>
	/// Three fixed-width fields (UInt64, UInt32, UInt64), so the body size does not depend on field
	/// values.
	/// </summary>
	public class U2GS_RuneCast : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RuneCast;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RuneCast;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_targetUID);
			MessageSerializer.Write_UInt32(writer, m_indexNumber);
			MessageSerializer.Write_UInt64(writer, m_materialUID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public ulong m_targetUID;
		public UInt32 m_indexNumber;
		public ulong m_materialUID;
	}

	/// <summary>
	/// Reads a UInt64 flag ID, then two RuneBaseProp records with the old one first. Swapping the
	/// two reads would swap what m_oldprop and m_newprop hold.
	/// </summary>
	public class GS2U_RuneCastProp : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneCastProp;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneCastProp o = new GS2U_RuneCastProp();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneCastProp;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_flagID = MessageSerializer.Read_UInt64(reader);
			m_oldprop = MessageSerializer.Read_RuneBaseProp(reader);
			 m_newprop = MessageSerializer.Read_RuneBaseProp(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public ulong m_flagID;
		public RuneBaseProp m_oldprop;
		public RuneBaseProp m_newprop;
	}

	/// <summary>
	/// Carries a UInt64 flag ID of the same type as the one GS2U_RuneCastProp reads, followed by a
	/// Boolean.
	/// </summary>
	public class U2GS_RuneCastAffirm : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RuneCastAffirm;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RuneCastAffirm;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_flagID);
			MessageSerializer.Write_Boolean(writer, m_isAffirm);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public ulong m_flagID;
		public bool m_isAffirm;
	}

	public class GS2U_RuneCastAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneCastAck;


		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneCastAck o = new GS2U_RuneCastAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneCastAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeInfo = MessageSerializer.Read_RuneInfo(reader);
			m_runeUIDS = MessageSerializer.ReadList_UInt64(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public RuneInfo m_runeInfo;
		public List<ulong> m_runeUIDS;
	}

	public class U2GS_RuneCompound : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RuneCompound;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RuneCompound;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_compoundID);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public uint m_compoundID;
	}

	public class GS2U_RuneCompoundAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneCompoundAck;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneCompoundAck o = new GS2U_RuneCompoundAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneCompoundAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_runeInfo = MessageSerializer.Read_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public RuneInfo m_runeInfo;
	}

	/// <summary>
	/// Read-only message whose whole body is one signed Int32.
	/// </summary>
	public class GS2U_RuneOpenBorad : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RuneOpenBorad;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_RuneOpenBorad o = new GS2U_RuneOpenBorad();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RuneOpenBorad;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_code = MessageSerializer.Read_Int32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public Int32 m_code;
	}

	public class GS2U_QueryRuneTipsAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_QueryRuneTipsAck;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryRuneTipsAck o = new GS2U_QueryRuneTipsAck();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryRuneTipsAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_info = MessageSerializer.Read_RuneInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public RuneInfo m_info;
	}

	/// <summary>
	/// Reads a signed Int32 and then a UInt64 list; the list must follow the integer.
	/// </summary>
	public class GS2U_GridPlayerRotw : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GridPlayerRotw;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GridPlayerRotw o = new GS2U_GridPlayerRotw();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GridPlayerRotw;
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_rotw = MessageSerializer.Read_Int32(reader);
			m_codes = MessageSerializer.ReadList_UInt64(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

		public Int32 m_rotw;
		public List<ulong> m_codes;
	}

	/// <summary>
	/// Single-byte body; the values the byte may take are not constrained by this class.
	/// </summary>
	public class U2GS_AllTeamInvitationSetting : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_AllTeamInvitationSetting;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AllTeamInvitationSetting;
		}

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_onOrOff);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public byte m_onOrOff;
	}

	//变量每个变量信息
	public class VariantInfo : SerializeAble
	{
		public UInt16 m_index;
		public UInt32 m_value;

		/// <summary>
		/// Writes the UInt16 index, then the UInt32 value. The record also travels in
		/// Any_UpdateVariant, which both writes and reads, so this order must match Deserialize
		/// below.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt16(writer, m_index);
			MessageSerializer.Write_UInt32(writer, m_value);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_index = MessageSerializer.Read_UInt16(reader);
			m_value = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

	}
	/// <summary>
	/// Bit-variant entry: unlike VariantInfo, its index is UInt32 and its value a Boolean. The two
	/// list types therefore do not share a wire layout and cannot be swapped for each other.
	/// </summary>
	public class SwitchVariantInfo : SerializeAble
	{
		public UInt32 m_bitIndex;
		public bool m_bitValue;

		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_bitIndex);
			MessageSerializer.Write_Boolean(writer, m_bitValue);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_bitIndex = MessageSerializer.Read_UInt32(reader);
			m_bitValue = MessageSerializer.Read_Boolean(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

	}

	//玩家身上变量信息(除 关于记录购买vip礼包的变量之外)
	public class GS2U_VariantInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_VariantInfo;

		public List<VariantInfo> m_variantList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_VariantInfo o = new GS2U_VariantInfo();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_VariantInfo;
		}

		/// <summary>
		/// Reads the same VariantInfo element layout that Any_UpdateVariant uses, so both lists
		/// hold the same record type.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_variantList = MessageSerializer.ReadList_VariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	//变量改变
	public class Any_UpdateVariant : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Any_UpdateVariant;

		public List<VariantInfo> m_updateVariantList;

		public static BaseMessage Create(BinaryReader s)
		{
			Any_UpdateVariant o = new Any_UpdateVariant();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_Any_UpdateVariant;
		}

		/// <summary>
		/// This message has both directions, so its one list field must be written and read with
		/// the matching VariantInfo list helpers.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_VariantInfo(writer, m_updateVariantList);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_updateVariantList = MessageSerializer.ReadList_VariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	//位变量改变
	public class Any_UpdateBitVariant : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Any_UpdateBitVariant;

		public List<SwitchVariantInfo> m_updateVariantList;

		public static BaseMessage Create(BinaryReader s)
		{
			Any_UpdateBitVariant o = new Any_UpdateBitVariant();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_Any_UpdateBitVariant;
		}

		/// <summary>
		/// Mirrors Any_UpdateVariant but uses the SwitchVariantInfo list helpers; mixing the two
		/// helpers would misread every element.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			var oldPosition = writer.BaseStream.Position;

			MessageSerializer.WriteList_SwitchVariantInfo(writer, m_updateVariantList);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			var oldPosition = reader.BaseStream.Position;

			m_updateVariantList = MessageSerializer.ReadList_SwitchVariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	public class SignItem : SerializeAble
	{
		public UInt16 m_itemID;
		public UInt16 m_itemNumber;

		public override int Serialize(BinaryWriter writer)
		{
			// Declared as Int64, the same type var infers from Position in the other classes, so
			// the byte count is computed the same way.
			System.Int64 oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemNumber);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			System.Int64 oldPosition = reader.BaseStream.Position;

			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemNumber = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Has a SignItem list between two single-byte fields, so the state byte lies after the entire
	/// item list on the wire.
	/// </summary>
	public class SignInInfo : SerializeAble
	{
		public Byte m_signType;
		public List<SignItem> m_itemList;
		public Byte m_signState;

		public override int Serialize(BinaryWriter writer)
		{
			System.Int64 oldPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_signType);
			MessageSerializer.WriteList_SignItem(writer, m_itemList);
			MessageSerializer.Write_Byte(writer, m_signState);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			System.Int64 oldPosition = reader.BaseStream.Position;

			m_signType = MessageSerializer.Read_Byte(reader);
			m_itemList = MessageSerializer.ReadList_SignItem(reader);
			m_signState = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
