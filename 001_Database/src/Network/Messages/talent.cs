/*
 * Carries the talent level-up exchange. The request writes a single byte ID, and the reply is
 * built by Create, which reads one TalentInfo through MessageSerializer and returns it wrapped in
 * the message.
 */
using System.IO;
namespace Network.Messages{
	public class U2GS_TalentLevelUp : BaseMessage {
		public const MessageType ID = MessageType.MSG_U2GS_TalentLevelUp;
		public byte m_id; //天赋大类ID
		/// <summary>
		/// Returns the ID constant, which is the same value the other classes write out as an enum
		/// literal.
		/// </summary>
		public override MessageType GetId() {
			return ID;
		}

		public override int Serialize( BinaryWriter writer ) {
			var beginPos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_id );
			return (int)( writer.BaseStream.Position - beginPos );
		}
	}
	public class GS2U_TalentLevelUpSuccess : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_TalentLevelUpSuccess;
		public 	TalentInfo m_talentInfo; 
		public static BaseMessage Create( System.IO.BinaryReader s)
		{
			GS2U_TalentLevelUpSuccess msg = new GS2U_TalentLevelUpSuccess();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_TalentLevelUpSuccess;
		}

		public override int Deserialize( System.IO.BinaryReader reader)
		{
			var begin_pos = reader.BaseStream.Position;
			m_talentInfo = MessageSerializer.Read_TalentInfo(reader);
			return (int)( reader.BaseStream.Position - begin_pos );
		}

	}
}
