/*
 * Holds one clue ID and its completion flag, and moves them to and from a binary stream through
 * MessageSerializer, writing and reading the two fields in the same order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class Conditions : SerializeAble
    {
        //ID线索
        public UInt32 m_cluesID;
        //条件是否达成
        public Boolean m_condComplete;

        public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_cluesID);

            MessageSerializer.Write_Boolean(writer, m_condComplete);



            return (int)(writer.BaseStream.Position - write_start_position);
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them, then returns how far the
        /// reader moved from the Position it recorded at entry.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_cluesID = MessageSerializer.Read_UInt32(reader);

            m_condComplete = MessageSerializer.Read_Boolean(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
}
