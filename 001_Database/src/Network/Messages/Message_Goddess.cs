/*
 * Defines the trade-listing wire messages. QueryTradeList is a record that can be both written and
 * read field by field. GS2U_QueryTrade reads a header followed by a list of those records through
 * MessageSerializer.ReadList_QueryTradeList. The other classes are incoming messages built by
 * their static Create factories. Each Serialize and Deserialize reports its size as the change in
 * the underlying stream's Position, so the stream must support Position. The layout is purely
 * positional with no field tags, so any change to one side's order or types must be matched by the
 * other side and by the peer.
 */
namespace Network.Messages {
	using System.IO;
	using System.Collections.Generic;

	/// <summary>
	/// Serialize and Deserialize walk the same thirteen fields in the same order and with the same
	/// types; keep both lists in step when adding, removing or reordering fields.
	/// </summary>
	public class QueryTradeList : SerializeAble
	{
		public ulong m_orderID;
		public ulong m_itemUID;
		public uint m_itemID;
		/// <summary>
		/// Starts as an empty string rather than null, so a freshly built record can be serialized
		/// without its names being set first; m_destRoleName follows the same rule.
		/// </summary>
		public string m_roleName = string.Empty;
		public byte m_sellType;
		public ulong m_putTime;
		public ulong m_downTime;
		public uint m_gold;
		public uint m_diamond;
		public string m_destRoleName = string.Empty;
		public byte m_quality;
		public byte m_itemLevel;
		public uint m_pileCount;

		public override int Serialize(BinaryWriter writer)
		{
			long pos = writer.BaseStream.Position;

				MessageSerializer.Write_UInt64(writer, m_orderID);
				MessageSerializer.Write_UInt64(writer, m_itemUID);
				MessageSerializer.Write_UInt32(writer, m_itemID);
				MessageSerializer.Write_String(writer, m_roleName);
				MessageSerializer.Write_Byte(writer, m_sellType);
				MessageSerializer.Write_UInt64(writer, m_putTime);
				MessageSerializer.Write_UInt64(writer, m_downTime);
				MessageSerializer.Write_UInt32(writer, m_gold);
				MessageSerializer.Write_UInt32(writer, m_diamond);
				MessageSerializer.Write_String(writer, m_destRoleName);
				MessageSerializer.Write_Byte(writer, m_quality);
				MessageSerializer.Write_Byte(writer, m_itemLevel);
				MessageSerializer.Write_UInt32(writer, m_pileCount);

			// The byte count is the difference between end and start positions: if the stream
			// starts at 100 and ends at 160, this returns 60. The cast to int assumes one record
			// stays under 2 GB.
			return (int)(writer.BaseStream.Position - pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;

				m_orderID = MessageSerializer.Read_UInt64(reader);
				m_itemUID = MessageSerializer.Read_UInt64(reader);
				m_itemID = MessageSerializer.Read_UInt32(reader);
				m_roleName = MessageSerializer.Read_String(reader);
				m_sellType = MessageSerializer.Read_Byte(reader);
				m_putTime = MessageSerializer.Read_UInt64(reader);
				m_downTime = MessageSerializer.Read_UInt64(reader);
				m_gold = MessageSerializer.Read_UInt32(reader);
				m_diamond = MessageSerializer.Read_UInt32(reader);
				m_destRoleName = MessageSerializer.Read_String(reader);
				m_quality = MessageSerializer.Read_Byte(reader);
				m_itemLevel = MessageSerializer.Read_Byte(reader);
				m_pileCount = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - pos);
		}

	}

	public class GS2U_QueryTrade : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_QueryTrade;
		public byte m_opCode;
		public byte m_sortType;
		public byte m_sortIndex;
		public uint m_pageNumber;
		public ulong m_nowTime;
		/// <summary>
		/// Stays null until Deserialize runs, and afterwards holds whatever ReadList_QueryTradeList
		/// returned.
		/// </summary>
		public List< QueryTradeList> m_queryTradeList = null;
		/// <summary>
		/// Creates an empty message and fills it from the reader; the byte count returned by
		/// Deserialize is discarded here.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryTrade msg = new GS2U_QueryTrade();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return ID;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;

				m_opCode = MessageSerializer.Read_Byte(reader);
				m_sortType = MessageSerializer.Read_Byte(reader);
				m_sortIndex = MessageSerializer.Read_Byte(reader);
				m_pageNumber = MessageSerializer.Read_UInt32(reader);
				m_nowTime = MessageSerializer.Read_UInt64(reader);
				// The list is read only after the five fixed header fields, matching the order in
				// which they sit in the stream.
				m_queryTradeList = MessageSerializer.ReadList_QueryTradeList(reader);

			return (int)(reader.BaseStream.Position - pos);
		}

	}

	public class GS2U_QueryTradeInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_QueryTradeInfo;
		public byte m_opCode;
		public byte m_tradeClass;
		public byte m_itemClass;
		public List< sbyte> m_itemTypeList = null;
		public sbyte m_itemSubType;
		public int m_allNumber;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryTradeInfo msg = new GS2U_QueryTradeInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return ID;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;

				m_opCode = MessageSerializer.Read_Byte(reader);
				m_tradeClass = MessageSerializer.Read_Byte(reader);
				m_itemClass = MessageSerializer.Read_Byte(reader);
				// A variable-length list sits between fixed fields, so m_itemSubType and
				// m_allNumber can only be found after the whole list has been read.
				m_itemTypeList = MessageSerializer.ReadList_SByte(reader);
				m_itemSubType = MessageSerializer.Read_SByte(reader);
				m_allNumber = MessageSerializer.Read_Int32(reader);

			return (int)(reader.BaseStream.Position - pos);
		}

	}

	public class GS2U_BuyTradeSuccess : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuyTradeSuccess;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuyTradeSuccess msg = new GS2U_BuyTradeSuccess();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return ID;
		}

		/// <summary>
		/// There is no payload: nothing is read, both positions match, and the method returns 0, so
		/// only the message ID tells this message apart.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;


			return (int)(reader.BaseStream.Position - pos);
		}

	}

	public class GS2U_BuyTradeFaild : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuyTradeFaild;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuyTradeFaild msg = new GS2U_BuyTradeFaild();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return ID;
		}

		/// <summary>
		/// Like the success message, it carries no fields and returns 0.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long pos = reader.BaseStream.Position;


			return (int)(reader.BaseStream.Position - pos);
		}

	}
}
