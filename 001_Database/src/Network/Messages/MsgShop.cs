/*
 * Defines shop messages encoded with MessageSerializer helpers: an empty-body request, a decoded
 * list of pushItem records followed by start and end times, a request carrying one UInt32 SKU, and
 * a one-byte result. pushItem has no message ID; in this file it appears only as the element type
 * of GS2U_PushInfo's list. Each Serialize or Deserialize returns the bytes it moved, measured from
 * stream Position.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	//  MessageType.MSG_U2GS_CommonditiesPush
	public class U2GS_CommonditiesPush : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_CommonditiesPush;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_CommonditiesPush;
		}
	
		/// <summary>
		/// No fields, so nothing is written and the return value is always 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start_pos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - start_pos);
		}
	}
	public class pushItem : SerializeAble
	{
		public uint m_sku;
		public uint m_itemID;
		/// <summary>
		/// Count is UInt16 (0 to 65535); the bind flag and the last three fields are single bytes.
		/// </summary>
		public ushort m_num;
		public byte m_isBinded;
		public uint m_price;    //商品价格
		public byte m_rebate; //折扣
		public byte m_coinType;  //元宝或者金币
		public byte m_limited; //是否是限时出售
		/// <summary>
		/// Writes the fields in declaration order with mixed widths of 32, 32, 16, 8, 32, 8, 8 and
		/// 8 bits; Deserialize must mirror this order, because any swap shifts every later field.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long start_pos = writer.BaseStream.Position;   
			MessageSerializer.Write_UInt32(writer, m_sku);     	
            MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_num);	
			MessageSerializer.Write_Byte(writer, m_isBinded);	
			MessageSerializer.Write_UInt32(writer, m_price);	
			MessageSerializer.Write_Byte(writer, m_rebate);	
			MessageSerializer.Write_Byte(writer, m_coinType);	
			MessageSerializer.Write_Byte(writer, m_limited);
			
			
			return (int)(writer.BaseStream.Position - start_pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long start_pos = reader.BaseStream.Position;
			// Reads in exactly the order Serialize writes, so a record written by one reads back
			// through the other.
			m_sku = MessageSerializer.Read_UInt32(reader);  
			m_itemID = MessageSerializer.Read_UInt32(reader);     	
			m_num = MessageSerializer.Read_UInt16(reader);  	
			m_isBinded = MessageSerializer.Read_Byte(reader);
			m_price = MessageSerializer.Read_UInt32(reader);     	
			m_rebate = MessageSerializer.Read_Byte(reader);  	
			m_coinType = MessageSerializer.Read_Byte(reader);
			m_limited = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - start_pos);
		}

        
	}
	//  MessageType.MSG_GS2U_PushInfo 
	public class GS2U_PushInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PushInfo;
		public List<pushItem> m_items;
		public uint m_startTime;
		public uint m_endTime;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PushInfo retMsg = new GS2U_PushInfo();
			retMsg.Deserialize(s);
			return retMsg;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PushInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long start_pos = reader.BaseStream.Position;
			// The two times follow the variable-length item list, so they can be read only once
			// the whole list has been consumed.
			m_items = MessageSerializer.ReadList_pushItem(reader);    
			m_startTime = MessageSerializer.Read_UInt32(reader);	   
			m_endTime = MessageSerializer.Read_UInt32(reader);	
			return (int)(reader.BaseStream.Position - start_pos);
		}
	}

	//限购商品购买
	
	public class U2GS_BuyLimitSales : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyLimitSales;
		public uint m_sku;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyLimitSales;
		}
	
		public override int Serialize(BinaryWriter writer)
		{
			long start_pos = writer.BaseStream.Position;
			
			// The SKU is the whole body, written as a UInt32.
			MessageSerializer.Write_UInt32(writer, m_sku);

			return (int)(writer.BaseStream.Position - start_pos);
		}
	}
	
	public class GS2U_BuyLimitedResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuyLimitedResult;
		
		public byte m_result;
		
		public static BaseMessage Create(BinaryReader s)
		{
			// Builds the result message and fills its single byte from the reader's current
			// position.
			GS2U_BuyLimitedResult retMsg = new GS2U_BuyLimitedResult();
			retMsg.Deserialize(s);

			return retMsg;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuyLimitedResult;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long start_pos = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_Byte(reader);			
			return (int)(reader.BaseStream.Position - start_pos);
		}
	}
}
