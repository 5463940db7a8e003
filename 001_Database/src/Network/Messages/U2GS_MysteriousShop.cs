/*
 * Defines the mysterious shop exchange. The client sends an empty request to open or refresh the
 * shop, the server describes the shop with GS2U_MysteriousShop, and the client buys with
 * U2GS_BuyMysteriousShopItem. GS2U_MysteriousShop reads a level phase, the remaining refresh time,
 * a list of MysteriousShopItem records and the refresh diamond cost, in that order. The buy
 * request carries m_lvlPhase, m_only_id and m_itemid with the same widths as those fields in
 * GS2U_MysteriousShop and MysteriousShopItem.
 */
namespace Network.Messages
{
	using System.IO;
	
	/* 打开神秘商店 */
	public class U2GS_RequestMysteriousShop : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestMysteriousShop;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestMysteriousShop;
		}
		
		/// <summary>
		/// Empty body: the returned length is 0, and U2GS_FreshMSShop below is built the same way.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}

	public class MysteriousShopItem : SerializeAble
	{ 
		/// <summary>
		/// Field order must match Deserialize. With natural widths a record is 4 + 2 + 1 + 4 + 4 =
		/// 15 bytes, and the ushort m_itemid limits item IDs to 0–65535.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_only_id);
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_Byte(writer, m_money_type);
			MessageSerializer.Write_UInt32(writer, m_money);
			MessageSerializer.Write_Int32(writer, m_number);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_only_id = MessageSerializer.Read_UInt32(reader);
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_money_type = MessageSerializer.Read_Byte(reader);
			m_money = MessageSerializer.Read_UInt32(reader);
			m_number = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public uint m_only_id;
		public ushort m_itemid;
		public byte m_money_type; //MYSTERIOUSSHOP_MONEYTYPE_MIN-MYSTERIOUSSHOP_MONEYTYPE_MAX
		public uint m_money; //金钱数量
		public int m_number;  // 商品剩余数量
	}

	public class GS2U_MysteriousShop : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MysteriousShop;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MysteriousShop msg = new GS2U_MysteriousShop();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MysteriousShop;
		}

		/// <summary>
		/// The item list sits between the two 32-bit header values and the trailing diamond cost,
		/// so that cost is reached only after every list element has been consumed.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_lvlPhase = MessageSerializer.Read_UInt32(reader);
			m_residueTime = MessageSerializer.Read_UInt32(reader);
			m_items = MessageSerializer.ReadList_MysteriousShopItem(reader);
			m_freshMSShopDaimond = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}

		public uint m_lvlPhase;
		public uint m_residueTime;	// 刷新剩余时间
		public System.Collections.Generic.List<MysteriousShopItem> m_items; //系统自动生成刷新用，据此来判断哪些用钻石买过
		public int m_freshMSShopDaimond;	// 刷新神秘商店需要的钻石数
	}

	/* 刷新神秘商店 */
	public class U2GS_FreshMSShop : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_FreshMSShop;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_FreshMSShop;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - iStart);
		}
	}

	/* 购买神秘商店里的商品 */
	public class U2GS_BuyMysteriousShopItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyMysteriousShopItem;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyMysteriousShopItem;
		}
		
		/// <summary>
		/// Writes m_buynumber between m_lvlPhase and m_only_id, an order unlike the item record's
		/// layout, so the four writes must stay in this sequence.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_lvlPhase);
			MessageSerializer.Write_UInt32(writer, m_buynumber);
			MessageSerializer.Write_UInt32(writer, m_only_id);
			MessageSerializer.Write_UInt16(writer, m_itemid);
			return (int)(writer.BaseStream.Position - iStart);
		}

		public uint m_lvlPhase;
		public uint m_buynumber;  // 购买数量
		public uint m_only_id;
		public ushort m_itemid;
	}
}
