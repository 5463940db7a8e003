/*
 * Defines the payloads the game server sends to report what using an item yielded.
 * GS2U_UseItemGainGoodsTips is built by its static Create, which runs Deserialize to read a list
 * of item records and then a list of currency records from the same reader. Each element of those
 * lists has the layout of UseItemGainGoodsTips or UseItemGainCoinTips. GS2U_UseItemExpInDanResult
 * reads two unsigned 32-bit values. Every Serialize and Deserialize returns how far the stream
 * position moved, so the underlying stream must support reading Position.
 */
namespace Network.Messages
{
	using System.IO;
	
	public class UseItemGainGoodsTips : SerializeAble
	{ 
		/// <summary>
		/// Field order here must stay identical to Deserialize below. If each Write_ call emits its
		/// type's natural width, one record is 4 + 2 + 1 + 1 = 8 bytes.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemNum);
			MessageSerializer.Write_Byte(writer, m_quality);
			MessageSerializer.Write_Byte(writer, m_isBind);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt32(reader);
			m_itemNum = MessageSerializer.Read_UInt16(reader);
			m_quality = MessageSerializer.Read_Byte(reader);
			m_isBind = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public uint m_itemID;
		public ushort m_itemNum;
		public byte m_quality; // ItemQuality
		public byte m_isBind;
	}


	public class UseItemGainCoinTips : SerializeAble
	{ 
		/// <summary>
		/// Writes the currency type byte before the value, matching the read order in Deserialize.
		/// With natural widths a record is 1 + 4 = 5 bytes.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_coinType);
			MessageSerializer.Write_UInt32(writer, m_value);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_coinType = MessageSerializer.Read_Byte(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public byte m_coinType;
		public uint m_value;
	}

    public class GS2U_UseItemGainGoodsTips : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UseItemGainGoodsTips;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UseItemGainGoodsTips msg = new GS2U_UseItemGainGoodsTips();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UseItemGainGoodsTips;
		}

		/// <summary>
		/// The goods list is read before the coin list. The two follow each other in one stream, so
		/// swapping these calls would misread both.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_listTips = MessageSerializer.ReadList_UseItemGainGoodsTips(reader);
			m_coinTips = MessageSerializer.ReadList_UseItemGainCoinTips(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}

		// 获得道具提示
		public System.Collections.Generic.List<UseItemGainGoodsTips> m_listTips;
		public System.Collections.Generic.List<UseItemGainCoinTips> m_coinTips;
	}

	// 使用道具换取经验结果
	public class GS2U_UseItemExpInDanResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UseItemExpInDanResult;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UseItemExpInDanResult msg = new GS2U_UseItemExpInDanResult();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UseItemExpInDanResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_expInDanType = MessageSerializer.Read_UInt32(reader);
			m_remainTime = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public uint m_expInDanType;
		public uint m_remainTime;
	}
}
