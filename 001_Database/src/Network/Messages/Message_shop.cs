/*
 * Defines the messages and row records for browsing and buying from NPC stores, the guild shop and
 * the mall, and for updates to purchase limits. Listing replies carry lists of rows: LookInfoItem
 * for NPC stores and LookInfoItemAtMall for the mall, and a mall row itself nests a list of
 * GiftItemInfo. Buy requests carry an item ID and a quantity, and NPC-store requests add the NPC
 * code. The order of MessageSerializer calls in each Serialize and Deserialize is the wire layout,
 * and the two methods of a row type must stay mirrored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
    //--------------------------------------------------------
	public class LookInfoItem : SerializeAble
	{
		//字段定义:道具ID
		public UInt16 m_itemid;
		//字段定义:排序信息
		public UInt32 m_sortid;
		//字段定义:类型
		public byte m_type;
		//字段定义:数值
		public UInt32 m_value;
		//字段定义:物品品质
		public byte m_quality;
		//字段定义:使用等级
		public UInt16 m_useLevel;
		//字段定义:限购数量
		public Int32 m_quotaNumber;
        
		/// <summary>
		/// Seven fixed-width fields. m_quotaNumber is a signed Int32, so a negative value survives
		/// the round trip, unlike the unsigned fields around it.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt32(writer, m_sortid);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_value);
			MessageSerializer.Write_Byte(writer, m_quality);
			MessageSerializer.Write_UInt16(writer, m_useLevel);
			MessageSerializer.Write_Int32(writer, m_quotaNumber);

			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_sortid = MessageSerializer.Read_UInt32(reader);
			m_type = MessageSerializer.Read_Byte(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
			m_quality = MessageSerializer.Read_Byte(reader);
			m_useLevel = MessageSerializer.Read_UInt16(reader);
			m_quotaNumber = MessageSerializer.Read_Int32(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_LookInfoItemListAtNpcStore : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_LookInfoItemListAtNpcStore;
        
        //字段定义:npc编号
        public UInt64 m_npccode;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LookInfoItemListAtNpcStore;
		}

		/// <summary>
		/// The NPC code is the only input. The reply carries the store type and its rows.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_npccode);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_LookInfoItemListAtNpcStore : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_LookInfoItemListAtNpcStore;
        
        //字段定义:npc商店类型
        public UInt16 m_storeType;
        //字段定义:商店道具列表
        public List<LookInfoItem> m_item_list;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LookInfoItemListAtNpcStore operation = new GS2U_LookInfoItemListAtNpcStore();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LookInfoItemListAtNpcStore;
		}

		/// <summary>
		/// The store type comes before the row list, so it is known before any row is read.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_storeType = MessageSerializer.Read_UInt16(reader);
			m_item_list = MessageSerializer.ReadList_LookInfoItem(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_BuyItemAtNpcStoreRequest : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_BuyItemAtNpcStoreRequest;
        
        //字段定义:npc编号
        public UInt64 m_npccode;
        //字段定义:道具ID
        public UInt16 m_itemid;
        //字段定义:数量
        public UInt16 m_number;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtNpcStoreRequest;
		}

		/// <summary>
		/// Writes the NPC code first, then the item and the count. The guild-shop request below has
		/// the same tail without the NPC code, so the two bodies are not interchangeable.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_npccode);
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_BuyItemAtGuildShopRequest : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_BuyItemAtGuildShopRequest;
        
        //字段定义:道具ID
        public UInt16 m_itemid;
        //字段定义:数量
        public UInt16 m_number;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtGuildShopRequest;
		}

		/// <summary>
		/// Writes no NPC or shop identifier, so the guild shop is implied by the message type
		/// alone.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_BuyItemQuotaNumber : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_BuyItemQuotaNumber;
        
        //字段定义:道具ID
        public UInt16 m_itemid;
        //字段定义:剩余限购数量
        public Int32 m_quotaNumber;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuyItemQuotaNumber operation = new GS2U_BuyItemQuotaNumber();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuyItemQuotaNumber;
		}

		/// <summary>
		/// Reads the item and its remaining limit as the same signed Int32 that LookInfoItem uses,
		/// so the value can be compared directly with a listed row's limit.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_quotaNumber = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
	public class GiftItemInfo : SerializeAble
	{
		//字段定义:道具id
		public UInt16 m_itemid;
		//字段定义:数量
		public UInt16 m_number;
        
		/// <summary>
		/// A pair of UInt16 values; a list of these is nested inside each mall row as its gift
		/// contents.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);

			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_number = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
	public class LookInfoItemAtMall : SerializeAble
	{
		//字段定义:道具ID
		public UInt16 m_itemid;
		//字段定义:排序信息
		public byte m_sortid;
		//字段定义:类型
		public byte m_type;
		//字段定义:数值[自选礼包的时候代表的是类型的数量]
		public UInt32 m_value;
		//字段定义:库存数量
		public UInt16 m_stockCount;
		//字段定义:赠送库存数量
		public UInt16 m_stockGiftCount;
		//字段定义:礼包内容，当道具类型为礼包的时候有数据[自选礼包类型 id为 300]
		public List<GiftItemInfo> m_gifts;
		//字段定义:促销开始时间
		public UInt32 m_saleStartTime;
		//字段定义:促销结束时间
		public UInt32 m_saleEndTime;
		//字段定义:限购数量
		public byte m_quotaNum;
        
		/// <summary>
		/// The gift list sits in the middle of the row, so the sale times and limit after it start
		/// at an offset that depends on how many gifts come before them.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			// Sort order and purchase limit are single bytes here, narrower than the UInt32 and
			// Int32 in LookInfoItem, so a mall row caps both at 255.
			MessageSerializer.Write_Byte(writer, m_sortid);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_value);
			MessageSerializer.Write_UInt16(writer, m_stockCount);
			MessageSerializer.Write_UInt16(writer, m_stockGiftCount);
			MessageSerializer.WriteList_GiftItemInfo(writer, m_gifts);
			MessageSerializer.Write_UInt32(writer, m_saleStartTime);
			MessageSerializer.Write_UInt32(writer, m_saleEndTime);
			MessageSerializer.Write_Byte(writer, m_quotaNum);

			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemid = MessageSerializer.Read_UInt16(reader);
			m_sortid = MessageSerializer.Read_Byte(reader);
			m_type = MessageSerializer.Read_Byte(reader);
			m_value = MessageSerializer.Read_UInt32(reader);
			m_stockCount = MessageSerializer.Read_UInt16(reader);
			m_stockGiftCount = MessageSerializer.Read_UInt16(reader);
			// The list must be read at exactly this point. For example, a row with an empty gift
			// list and one with two gifts end at different offsets, and reading the sale times
			// before the list would misalign this row and every row after it.
			m_gifts = MessageSerializer.ReadList_GiftItemInfo(reader);
			m_saleStartTime = MessageSerializer.Read_UInt32(reader);
			m_saleEndTime = MessageSerializer.Read_UInt32(reader);
			m_quotaNum = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_LookInfoItemListAtMall : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_LookInfoItemListAtMall;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LookInfoItemListAtMall;
		}

		/// <summary>
		/// The mall list request has no body: the start and end positions are equal, so this writes
		/// nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_LookInfoItemListAtMall : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_LookInfoItemListAtMall;
        
        //字段定义:商店道具列表
        public List<LookInfoItemAtMall> m_item_list;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LookInfoItemListAtMall operation = new GS2U_LookInfoItemListAtMall();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LookInfoItemListAtMall;
		}

		/// <summary>
		/// The whole reply is the mall row list. Unlike the NPC store reply, no store type precedes
		/// it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_item_list = MessageSerializer.ReadList_LookInfoItemAtMall(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_BuyItemAtMallRequest : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_BuyItemAtMallRequest;
        
        //字段定义:道具ID
        public UInt16 m_itemid;
        //字段定义:数量
        public UInt16 m_number;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtMallRequest;
		}

		/// <summary>
		/// Same item-then-count layout as U2GS_BuyItemAtGuildShopRequest, so only the message type
		/// separates a mall purchase from a guild-shop one.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
}
