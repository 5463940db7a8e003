/*
 * Defines the social-scene message that carries NPC title changes. GS2U_NpcTitleChange reads a
 * list of NpcTitle records through MessageSerializer.ReadList_NpcTitle, and each record pairs an
 * NPC code with a title string. Each method returns the change in stream position.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages {

//
// 社会场景部分
//

	public class NpcTitle : SerializeAble {
		public string m_new_title = string.Empty;
		public UInt64 m_npccode;
		public override int Serialize(BinaryWriter writer)
		{
			long write_begin_pos = writer.BaseStream.Position;
			// The NPC code is written before the title even though the fields are declared the
			// other way round. Deserialize reads in the same order, so follow this order, not the
			// declarations.
			MessageSerializer.Write_UInt64(writer, m_npccode);
			MessageSerializer.Write_String(writer, m_new_title);
			return (int)(writer.BaseStream.Position - write_begin_pos);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long read_begin_pos = reader.BaseStream.Position;
			m_npccode =  MessageSerializer.Read_UInt64(reader);
			m_new_title = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - read_begin_pos);
		}
	}	
	//	CMsgGS2U_NpcTitleChange
	public class GS2U_NpcTitleChange : BaseMessage {
		public const MessageType ID = MessageType.MSG_GS2U_NpcTitleChange;
		public List<NpcTitle> m_npclists;
		public static BaseMessage Create(BinaryReader s) {
			GS2U_NpcTitleChange msg = new GS2U_NpcTitleChange();
			msg.Deserialize(s);
			return msg;
		}
		public override MessageType GetId() { return MessageType.MSG_GS2U_NpcTitleChange; }

		public override int Deserialize(BinaryReader reader)
		{
			long read_begin_pos = reader.BaseStream.Position;
			// The whole body is the NpcTitle list, and each element is read with
			// NpcTitle.Deserialize's code-then-title layout.
			m_npclists = MessageSerializer.ReadList_NpcTitle(reader);
			return (int)(reader.BaseStream.Position - read_begin_pos);
		}
	}	
}
