/*
 * Defines the item-use messages: a client request to use boxes from a stored item record, and
 * server replies reporting a used item, remaining cooldowns by item group, and the outcome of a
 * use. Only the request overrides Serialize. The replies are built by their static Create methods,
 * which read fields in the order each Deserialize lists them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
    //--------------------------------------------------------
	public class UseItemCD : SerializeAble
	{
		//字段定义:道具的组id
		public UInt16 m_itemGroupID;
		//字段定义:剩余CD时间
		public UInt32 m_remainCDTime;
        
		/// <summary>
		/// One entry per item group ID, with the remaining time as an unsigned 32-bit value whose
		/// unit is not fixed by this class. Deserialize reads the same two fields in the same
		/// order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemGroupID);
			MessageSerializer.Write_UInt32(writer, m_remainCDTime);

			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemGroupID = MessageSerializer.Read_UInt16(reader);
			m_remainCDTime = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_UseStarMoonBox : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_UseStarMoonBox;
        
        //字段定义:record表里的索引id
        public UInt64 m_itemUID;
        //字段定义:使用数量
        public UInt16 m_useNum;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UseStarMoonBox;
		}

		/// <summary>
		/// Addresses the item by its 64-bit record index rather than the 16-bit item ID the replies
		/// carry, so a reply cannot be matched to a request by ID alone.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_itemUID);
			MessageSerializer.Write_UInt16(writer, m_useNum);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_SingleUseItem : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_SingleUseItem;
        
        //字段定义:道具ID(全局道具表中的索引)
        public UInt16 m_itemID;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SingleUseItem operation = new GS2U_SingleUseItem();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SingleUseItem;
		}

		/// <summary>
		/// The body is a single 16-bit item ID from the global item table.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_UseItem : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_UseItem;
        
        //字段定义:角色使用过的道具信息列表（初次登录的时候发送[使用一次之后再发送]）
        public List<UseItemCD> m_vctUseItem;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UseItem operation = new GS2U_UseItem();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UseItem;
		}

		/// <summary>
		/// The cooldown list is the entire body, so the byte count returned is the list's full
		/// encoded size.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_vctUseItem = MessageSerializer.ReadList_UseItemCD(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_UseItemResult : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_UseItemResult;
        
        //字段定义:角色使用的道具ID
        public UInt16 m_itemID;
        //字段定义:角色使用道具的数量
        public UInt16 m_itemNum;
        //字段定义:使用结果1表示成功 -1表示失败
        public Int32 m_result;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UseItemResult operation = new GS2U_UseItemResult();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UseItemResult;
		}

		/// <summary>
		/// Reads the item ID and count before the result. m_result is signed, so the failure code
		/// stays negative after reading.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemNum = MessageSerializer.Read_UInt16(reader);
			m_result = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
