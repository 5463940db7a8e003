/*
 * Defines the mail messages. The server sends GS2U_MailInfo, built by Create and filled with a
 * list of MailInfo records. The client sends U2GS_SendMail with recipient name, title and content
 * strings. MailInfo can both write and read itself, and its two methods share one field order.
 */
namespace Network.Messages
{
	using System.IO;
	
	public class MailInfo : SerializeAble
	{ 
		/// <summary>
		/// Order is ID, title, read time, send time, attachment flag, sender name. Changing it in
		/// one method without the other misaligns every later field and, within a list, every later
		/// record.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_mailID);
			MessageSerializer.Write_String(writer, m_mailTitle);
			MessageSerializer.Write_UInt64(writer, m_mailReadTime);
			MessageSerializer.Write_UInt64(writer, m_mailSendTime);
			MessageSerializer.Write_Boolean(writer, m_ishaveAttach);
			MessageSerializer.Write_String(writer, m_senderName);
			return (int)(writer.BaseStream.Position - iStart);
		}
					
		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			m_mailID = MessageSerializer.Read_UInt64(reader);
			m_mailTitle = MessageSerializer.Read_String(reader);
			m_mailReadTime = MessageSerializer.Read_UInt64(reader);
			m_mailSendTime = MessageSerializer.Read_UInt64(reader);
			m_ishaveAttach = MessageSerializer.Read_Boolean(reader);
			m_senderName = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public ulong m_mailID;
		public string m_mailTitle = string.Empty;
		public ulong m_mailReadTime;
		public ulong m_mailSendTime;
		public bool m_ishaveAttach;
		public string m_senderName = string.Empty;
	}
		
	public class GS2U_MailInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MailInfo;
        public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MailInfo msg = new GS2U_MailInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MailInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long iStart = reader.BaseStream.Position;
			// m_mailInfoList stays null until this assignment, so code that reads it before
			// Deserialize runs sees null.
			m_mailInfoList = MessageSerializer.ReadList_MailInfo(reader);
			return (int)(reader.BaseStream.Position - iStart);
		}
		
		public System.Collections.Generic.List<MailInfo> m_mailInfoList;
	}
	
	public class U2GS_SendMail : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SendMail;
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SendMail;
		}
		
		/// <summary>
		/// Writes recipient, title and content in that order. All three default to string.Empty, so
		/// unset fields still go out as empty strings.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long iStart = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_toRoleName);
			MessageSerializer.Write_String(writer, m_mailTitle);
			MessageSerializer.Write_String(writer, m_mailContent);
			return (int)(writer.BaseStream.Position - iStart);
		}
		
		public string m_toRoleName = string.Empty;
		public string m_mailTitle = string.Empty;
	    public string m_mailContent = string.Empty;
	}
}
