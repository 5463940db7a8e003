/*
 * Pairs an outgoing request that writes one piece ID with an incoming reply that reads a success
 * flag followed by a single FloatingAward record. The reply reuses the FloatingAward record type
 * that the other floating message file defines.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestFloatingAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestFloatingAward;

        public override MessageType GetId() { return MessageType.MSG_U2GS_RequestFloatingAward; }

        //碎片ID
        public UInt32 m_pieceID;

        /// <summary>
        /// Writes only the piece ID and returns the Position difference.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_pieceID);

            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

    public class GS2U_ReceiveFloatingAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReceiveFloatingAward;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReceiveFloatingAward tmp = new GS2U_ReceiveFloatingAward();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_ReceiveFloatingAward; }

        public Boolean m_isSuccss;
        //该碎片奖励
        public FloatingAward m_reward;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_isSuccss = MessageSerializer.Read_Boolean(reader);
            // Decodes one nested FloatingAward right after the success flag, so the flag must be
            // read first for the record's fields to line up.
            m_reward = MessageSerializer.Read_FloatingAward(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
}
