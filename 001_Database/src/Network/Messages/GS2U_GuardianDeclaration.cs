/*
 * Two messages for the declaration text: an outgoing one whose only field is the text, and an
 * incoming one holding a single Boolean, read through Create.
 */
using System.Collections.Generic;  		//List
using System.IO;						//BinaryWriter,BinaryReader
using UnityEngine;
using Network;

/// <summary>
/// 王者争霸擂主宣言
/// </summary>
namespace Network.Messages
{
	//请求擂主宣言
	public class U2GS_GuardianDeclaration : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GuardianDeclaration;
		
		/// <summary>
		/// Starts as an empty string, so Serialize has a non-null value to write even if the caller
		/// never sets it.
		/// </summary>
		public string m_declaration = string.Empty;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GuardianDeclaration;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long pos_0=writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_declaration);
			return (int)(writer.BaseStream.Position-pos_0);
		}
	}
	
	//修改擂主宣言
	public class GS2U_ChangeGuardianDeclaration : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ChangeGuardianDeclaration;
		
		public bool m_isChange;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ChangeGuardianDeclaration Msg = new GS2U_ChangeGuardianDeclaration();
			Msg.Deserialize(s);
			return Msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ChangeGuardianDeclaration;
		}
		
		public override int Deserialize(BinaryReader reader)
		{            
			long pos_0=reader.BaseStream.Position;
			// This Boolean is the whole incoming body, so the method returns whatever Read_Boolean
			// consumed.
			m_isChange = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position-pos_0);
		}
	}
}
