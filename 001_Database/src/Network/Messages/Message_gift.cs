/*
 * Defines the wire messages for giving a gift to another role and for reporting a role, plus the
 * two record types nested inside the gift replies. Client-to-server requests (U2GS_) override only
 * Serialize. Server-to-client messages (GS2U_) override only Deserialize and add a static Create
 * that builds an instance and fills it from a BinaryReader. Every body is written or read field by
 * field through MessageSerializer, so the order of calls in each method is the wire layout and
 * must match the peer exactly. Each method returns its byte count as the change in stream
 * position, which requires a seekable stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
    //--------------------------------------------------------
	public class U2GS_Gift_Request : BaseMessage
	{
		/// <summary>
		/// Hides the base ID with the same value that GetId returns. If the message type changes,
		/// update both, or lookups by constant and by instance will disagree.
		/// </summary>
		public new const MessageType ID = MessageType.MSG_U2GS_Gift_Request;
        
        //字段定义:目标角色ID
        public UInt64 m_tarRoleID;
        //字段定义:物品ID
        public UInt16 m_itemID;
        //字段定义:数量
        public UInt16 m_itemCount;
        //字段定义:文字表白内容，无为空串
        public string m_content = string.Empty;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_Gift_Request;
		}

		/// <summary>
		/// Writes the target, item, count and then the text, in that order. m_content starts as an
		/// empty string, so an unset message passes an empty string to Write_String rather than
		/// null.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_tarRoleID);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemCount);
			MessageSerializer.Write_String(writer, m_content);
			// Measuring by stream position covers the variable-length text without computing its
			// encoded size.
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
	public class GiftHistory : SerializeAble
	{
		//字段定义:自增索引值，用于删除和区分
		public UInt64 m_index;
		//字段定义:时间戳
		public UInt32 m_time;
		//字段定义:赠送方ID
		public UInt64 m_roleID;
		//字段定义:赠送目标角色ID
		public UInt64 m_tarRoleID;
		//字段定义:物品编号
		public UInt16 m_itemID;
		//字段定义:物品数量
		public UInt16 m_itemCount;
		//字段定义:魅力值变化值
		public UInt32 m_charmUpdate;
        
		/// <summary>
		/// A fixed run of seven numeric fields. Deserialize reads them back in the identical order,
		/// so the two methods must be edited together.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_index);
			MessageSerializer.Write_UInt32(writer, m_time);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt64(writer, m_tarRoleID);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemCount);
			MessageSerializer.Write_UInt32(writer, m_charmUpdate);

			// If MessageSerializer writes each number at its natural width, one record takes
			// 8+4+8+8+2+2+4 = 36 bytes.
			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_index = MessageSerializer.Read_UInt64(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_tarRoleID = MessageSerializer.Read_UInt64(reader);
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemCount = MessageSerializer.Read_UInt16(reader);
			m_charmUpdate = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
	public class NameTable : SerializeAble
	{
		//字段定义:索引值
		public UInt64 m_id;
		//字段定义:角色名
		public string m_name = string.Empty;
        
		/// <summary>
		/// Pairs an id with a name. A list of these travels beside the gift history in both gift
		/// replies below.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_id);
			MessageSerializer.Write_String(writer, m_name);

			return (int)(writer.BaseStream.Position - startPosition);		
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	};
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_Gift_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_Gift_Ack;
        
        //字段定义:赠送历史记录
        public GiftHistory m_history;
        //字段定义:名字表列表
        public List<NameTable> m_nameTables;
        
		/// <summary>
		/// Receive-side factory: it creates an empty ack and fills it from the reader, and it drops
		/// the byte count that Deserialize returns.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_Gift_Ack operation = new GS2U_Gift_Ack();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_Gift_Ack;
		}

		/// <summary>
		/// Reads exactly one history record, then the name list. The sync message below carries a
		/// list of records instead.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_history = MessageSerializer.Read_GiftHistory(reader);
			m_nameTables = MessageSerializer.ReadList_NameTable(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_GiftHistory_Sync : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_GiftHistory_Sync;
        
        //字段定义:历史记录列表
        public List<GiftHistory> m_listHistory;
        //字段定义:名字表列表
        public List<NameTable> m_nameTables;
        //字段定义:物品ID列表
        public List<UInt16> m_listItemID;
        //字段定义:物品数量列表
        public List<UInt16> m_listItemCount;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GiftHistory_Sync operation = new GS2U_GiftHistory_Sync();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GiftHistory_Sync;
		}

		/// <summary>
		/// Reads four lists back to back. m_listItemID and m_listItemCount are read as separate
		/// lists, so pairing an ID with its count by index is left to the caller.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_listHistory = MessageSerializer.ReadList_GiftHistory(reader);
			m_nameTables = MessageSerializer.ReadList_NameTable(reader);
			m_listItemID = MessageSerializer.ReadList_UInt16(reader);
			m_listItemCount = MessageSerializer.ReadList_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_Report_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_Report_Request;
        
        //字段定义:被举报目标角色ID
        public UInt64 m_tarRoleID;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_Report_Request;
		}

		/// <summary>
		/// The body is only the target role ID. GS2U_Report_Ack reads back the same single field,
		/// so request and ack share a one-field layout.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_tarRoleID);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_Report_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_Report_Ack;
        
        //字段定义:被举报目标角色ID
        public UInt64 m_tarRoleID;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_Report_Ack operation = new GS2U_Report_Ack();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_Report_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_tarRoleID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
}
