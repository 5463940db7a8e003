/*
 * Defines FloatingAward, a piece ID paired with a received flag, and GS2U_FloatingAward, an
 * incoming reply that reads a list of those records. Create builds the reply and lets Deserialize
 * fill its list through the FloatingAward list reader. FloatingAward writes and reads its two
 * fields in the same order, so either method can read the other's output.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class FloatingAward : SerializeAble
    {
        //碎片ID
        public UInt32 m_pieceID;
        //该碎片奖励是否已领取
        public Boolean m_isGeted;

        public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_pieceID);

            MessageSerializer.Write_Boolean(writer, m_isGeted);



            return (int)(writer.BaseStream.Position - write_start_position);
        }

        /// <summary>
        /// Reads the piece ID first, then the flag; the returned count is the Position difference,
        /// for example 0 to 5 gives 5.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_pieceID = MessageSerializer.Read_UInt32(reader);

            m_isGeted = MessageSerializer.Read_Boolean(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    public class GS2U_FloatingAward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FloatingAward;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FloatingAward tmp = new GS2U_FloatingAward();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_FloatingAward; }

        public List<FloatingAward> m_rewardList;

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            // The list is the whole body of the reply, so Deserialize's returned count equals the
            // size of the encoded list.
            m_rewardList = MessageSerializer.ReadList_FloatingAward(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
}
