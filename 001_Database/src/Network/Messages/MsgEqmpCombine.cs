/*
 * Defines a message pair for equipment combining. U2GS_EqupmentCombin is only written: two UInt32
 * values, then a list of 64-bit UIDs. GS2U_EqupmentCombinAck is only decoded, through Create: a
 * combine ID followed by a Boolean. Both return the change in stream Position as their byte count.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	public class U2GS_EqupmentCombin : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EqupmentCombin;
		
		public uint m_combinID;		
		public uint m_combinNum;
		public List<ulong> m_equpmentUIDList;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EqupmentCombin;
		}
	
		public override int Serialize(BinaryWriter writer)
		{
			long start_pos = writer.BaseStream.Position;   
			MessageSerializer.Write_UInt32(writer, m_combinID);
			MessageSerializer.Write_UInt32(writer, m_combinNum);
			// The UID list is written last, so its variable length never moves where the two
			// UInt32 fields sit.
			MessageSerializer.WriteList_UInt64(writer, m_equpmentUIDList);
			return (int)(writer.BaseStream.Position - start_pos);
		}
	}

	public class GS2U_EqupmentCombinAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EqupmentCombinAck;
		
		public uint m_combinID;
		public bool m_success;					//是否成功

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EqupmentCombinAck retMsg = new GS2U_EqupmentCombinAck();
			retMsg.Deserialize(s);
			return retMsg;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EqupmentCombinAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long start_pos = reader.BaseStream.Position;
			// The ID is read before the Boolean; reversing the two reads would misread both.
			m_combinID = MessageSerializer.Read_UInt32(reader);    
			m_success = MessageSerializer.Read_Boolean(reader);	   
			return (int)(reader.BaseStream.Position - start_pos);
		}
	}
}
