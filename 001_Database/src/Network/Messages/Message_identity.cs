/*
 * Carries charm updates, head-picture uploads and downloads sent in chunks, and batched
 * head-picture lookups between client and server. The upload and download messages all lead with
 * an MD5 byte list, so a chunk, ack or error can be matched to its file by that hash. The chunk
 * messages then carry a count, an index and a data byte list. Client requests override only
 * Serialize and server messages only Deserialize plus a static Create, while RoleHeadPic and
 * U2GS2U_RequestRoleHeadPic override both. Within each method, the field order is the wire layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;

namespace Network.Messages
{
    //--------------------------------------------------------
	public class GS2U_IdentityCharm_Sync : BaseMessage
	{
		/// <summary>
		/// Each message class hides BaseMessage's ID with its own constant and returns the same
		/// value from GetId, so the two must stay equal.
		/// </summary>
		public new const MessageType ID = MessageType.MSG_GS2U_IdentityCharm_Sync;
        
        //字段定义:角色ID
        public UInt64 m_roleID;
        //字段定义:目标角色ID
        public UInt64 m_tarRoleID;
        //字段定义:自己的魅力值变化值
        public UInt32 m_valueUpdate;
        //字段定义:自己最新魅力值
        public UInt32 m_valueNew;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_IdentityCharm_Sync operation = new GS2U_IdentityCharm_Sync();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_IdentityCharm_Sync;
		}

		/// <summary>
		/// Reads both role IDs first, then the change and the resulting total. Both charm values
		/// are unsigned 32-bit.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_tarRoleID = MessageSerializer.Read_UInt64(reader);
			m_valueUpdate = MessageSerializer.Read_UInt32(reader);
			m_valueNew = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_IdentityPicUploadBegin_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_IdentityPicUploadBegin_Request;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:文件大小
        public UInt32 m_size;
        //字段定义:操作类型：true上传,false头像信息修改
        public bool m_opType;
        //字段定义:点赞位置，传图不填
        public byte m_pos;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_IdentityPicUploadBegin_Request;
		}

		/// <summary>
		/// Writes the MD5 list first, then the size, the operation flag and the position. m_pos is
		/// written even for an upload, so the layout stays the same whatever m_opType holds.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_Byte(writer, m_md5);
			MessageSerializer.Write_UInt32(writer, m_size);
			MessageSerializer.Write_Boolean(writer, m_opType);
			MessageSerializer.Write_Byte(writer, m_pos);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_IdentityPicUploadData_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_IdentityPicUploadData_Request;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:分包数量
        public UInt16 m_count;
        //字段定义:分包序号
        public UInt16 m_index;
        //字段定义:数据
        public List<byte> m_data;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_IdentityPicUploadData_Request;
		}

		/// <summary>
		/// One chunk of an upload: m_index places the chunk among m_count chunks and m_data holds
		/// its bytes. For example, a picture split into 3 chunks goes out as three messages, each
		/// with m_count 3 and the same m_md5 but a different m_index.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_Byte(writer, m_md5);
			MessageSerializer.Write_UInt16(writer, m_count);
			MessageSerializer.Write_UInt16(writer, m_index);
			MessageSerializer.WriteList_Byte(writer, m_data);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_IdentityPicUpload_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_IdentityPicUpload_Ack;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:是否上传完整
        public bool m_isComplete;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_IdentityPicUpload_Ack operation = new GS2U_IdentityPicUpload_Ack();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_IdentityPicUpload_Ack;
		}

		/// <summary>
		/// Reads the MD5 and then the completion flag. The MD5 lets the receiver tie this ack to
		/// the upload it began with the same hash.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_md5 = MessageSerializer.ReadList_Byte(reader);
			m_isComplete = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_IdentityPicDownloadBegin_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_IdentityPicDownloadBegin_Request;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:角色ID
        public UInt64 m_id;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_IdentityPicDownloadBegin_Request;
		}

		/// <summary>
		/// Asks for a picture by its hash together with the role ID it belongs to, with the hash
		/// written first.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_Byte(writer, m_md5);
			MessageSerializer.Write_UInt64(writer, m_id);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_IdentityPicDownloadError_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_IdentityPicDownloadError_Ack;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:错误码
        public byte m_error;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_IdentityPicDownloadError_Ack operation = new GS2U_IdentityPicDownloadError_Ack();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_IdentityPicDownloadError_Ack;
		}

		/// <summary>
		/// The error reply has a single code byte after the MD5, and this class does not interpret
		/// its values.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_md5 = MessageSerializer.ReadList_Byte(reader);
			m_error = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_IdentityPicDownloadData_Ack : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_IdentityPicDownloadData_Ack;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:文件大小
        public UInt32 m_size;
        //字段定义:分包数量
        public UInt16 m_count;
        //字段定义:分包序号
        public UInt16 m_index;
        //字段定义:数据
        public List<byte> m_data;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_IdentityPicDownloadData_Ack operation = new GS2U_IdentityPicDownloadData_Ack();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_IdentityPicDownloadData_Ack;
		}

		/// <summary>
		/// Each chunk repeats the whole file size next to the chunk count and index, so the total
		/// is known from whichever chunk is read first. The layout matches
		/// GS2U_IdentityPicDownloadData_Sync field for field.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_md5 = MessageSerializer.ReadList_Byte(reader);
			m_size = MessageSerializer.Read_UInt32(reader);
			m_count = MessageSerializer.Read_UInt16(reader);
			m_index = MessageSerializer.Read_UInt16(reader);
			m_data = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class U2GS_IdentityPicDownloadContinue_Request : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_U2GS_IdentityPicDownloadContinue_Request;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_IdentityPicDownloadContinue_Request;
		}

		/// <summary>
		/// The body is only the MD5, so the download this refers to is identified by hash alone.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_Byte(writer, m_md5);
			return (int)(writer.BaseStream.Position - startPosition);		
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class GS2U_IdentityPicDownloadData_Sync : BaseMessage
	{
		public new const MessageType ID = MessageType.MSG_GS2U_IdentityPicDownloadData_Sync;
        
        //字段定义:MD5码
        public List<byte> m_md5;
        //字段定义:文件大小
        public UInt32 m_size;
        //字段定义:分包数量
        public UInt16 m_count;
        //字段定义:分包序号
        public UInt16 m_index;
        //字段定义:数据
        public List<byte> m_data;
        
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_IdentityPicDownloadData_Sync operation = new GS2U_IdentityPicDownloadData_Sync();
			operation.Deserialize(s);
			return operation;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_IdentityPicDownloadData_Sync;
		}

		/// <summary>
		/// Same five fields in the same order as GS2U_IdentityPicDownloadData_Ack. Changing one
		/// layout without the other would make the two chunk messages decode differently.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_md5 = MessageSerializer.ReadList_Byte(reader);
			m_size = MessageSerializer.Read_UInt32(reader);
			m_count = MessageSerializer.Read_UInt16(reader);
			m_index = MessageSerializer.Read_UInt16(reader);
			m_data = MessageSerializer.ReadList_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
    //--------------------------------------------------------
    //--------------------------------------------------------
	public class RoleHeadPic : SerializeAble
	{
		//字段定义:角色ID
		public UInt64 m_roleID;
		//字段定义:更新的md5
		public List<byte> m_md5;

		/// <summary>
		/// Writes the role ID before the MD5 list, the reverse of
		/// U2GS_IdentityPicDownloadBegin_Request's order. Deserialize reads in this role-then-MD5
		/// order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.WriteList_Byte(writer, m_md5);

			return (int)(writer.BaseStream.Position - startPosition);		
		}

		/// <summary>
		/// Assigns a newly read list to m_md5, replacing any list set before rather than filling
		/// it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
            long startPosition = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_md5 = MessageSerializer.ReadList_Byte(reader);

            return (int)(reader.BaseStream.Position - startPosition);
		}
    };
	//-------------------------------------------------------- 
    //--------------------------------------------------------
    public class U2GS2U_RequestRoleHeadPic : BaseMessage
    {
        /// <summary>
        /// Unlike the other messages in this file, this one overrides both Serialize and
        /// Deserialize, so one class is both sent and received.
        /// </summary>
        public new const MessageType ID = MessageType.MSG_U2GS2U_RequestRoleHeadPic;

        //字段定义:角色信息
        public List<RoleHeadPic> m_heads;

        public static BaseMessage Create(BinaryReader s)
        {
            U2GS2U_RequestRoleHeadPic operation = new U2GS2U_RequestRoleHeadPic();
            operation.Deserialize(s);
            return operation;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS2U_RequestRoleHeadPic;
        }

        /// <summary>
        /// The whole body is one list of RoleHeadPic entries, so the returned count is the list's
        /// full encoded size.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_RoleHeadPic(writer, m_heads);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			// Replaces m_heads with the list read from the stream, discarding any entries set
			// earlier on this instance.
			m_heads = MessageSerializer.ReadList_RoleHeadPic(reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
}
