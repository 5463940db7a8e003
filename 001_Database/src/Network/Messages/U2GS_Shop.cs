/*
 * Defines the shop purchase and resource-refind messages. Most types are client requests that only
 * serialize fixed fields. RefindResList is the one message here that both writes and reads itself,
 * holding a list of RefindResInfo records whose Serialize and Deserialize share the ID-then-number
 * layout. U2GS_RefindResOne and U2GS_RefindResAll each end with a type byte, and U2GS_RefindResOne
 * adds a 32-bit ID before it.
 */
namespace Network.Messages
{
	using System.IO;
	
	/* 放入该商品 */
	public class U2GS_ConvenientBuyItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ConvenientBuyItem;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ConvenientBuyItem;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			// The item ID goes out as a 32-bit value here, wider than the 16-bit item ID used by
			// U2GS_BuyItemAtShopIDRequest.
			MessageSerializer.Write_UInt32(writer, m_itemid);
			MessageSerializer.Write_UInt32(writer, m_buynumber);
			return (int)(writer.BaseStream.Position - iStart);
		}

		public uint m_itemid;
		public uint m_buynumber;  // 购买数量
	}

	public class RefindResInfo : SerializeAble
	{ 
		/// <summary>
		/// With natural widths a record is 4 + 4 = 8 bytes. m_number is signed, so its sign can
		/// carry the meaning noted on the field.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_id);
			MessageSerializer.Write_Int32(writer, m_number);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt32(reader);
			m_number = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public uint m_id; // 物品ID，金钱ID，经验ID
		public int m_number; // >= 0 : 物品数量   < 0 : 经验/金钱数量 
	}
	public class RefindResList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_RefindResList;
        /// <summary>
        /// Create makes RefindResList usable for incoming data too, filling it through the
        /// Deserialize below.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
		{
			RefindResList msg = new RefindResList();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_RefindResList;
		}

		/// <summary>
		/// m_resList has no initializer, so a caller must assign it before calling Serialize.
		/// Deserialize replaces it with the list read from the stream.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.WriteList_RefindResInfo(writer,m_resList);
			return (int)(writer.BaseStream.Position - iStart);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_resList = MessageSerializer.ReadList_RefindResInfo(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public System.Collections.Generic.List<RefindResInfo> m_resList;
	}

	public class U2GS_RefindResOne : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RefindResOne;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RefindResOne;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			// The ID is written before the type byte, so the body is the 32-bit ID followed by one
			// byte.
			MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public uint m_id;
        public byte m_type;
	}

	public class U2GS_RefindResAll : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RefindResAll;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RefindResAll;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - iStart);
		}
        
        public byte m_type;
	}

	public class U2GS_LookInfoItemListAtShopID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_LookInfoItemListAtShopID;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LookInfoItemListAtShopID;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_shopID);
			return (int)(writer.BaseStream.Position - iStart);
		}
        public ulong m_shopID;
	}

	public class U2GS_BuyItemAtShopIDRequest : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyItemAtShopIDRequest;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtShopIDRequest;
		}

		public override int Serialize(BinaryWriter writer)
		{
			// Writes the shop ID, then the item ID, then the quantity. Item ID and quantity are
			// both ushort, so each ranges from 0 to 65535.
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_shopID);
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public ulong m_shopID;
		public ushort m_itemid;
		public ushort m_number;
	}
}
