/*
 * Holds one task's progress as four Int32 values: ID, target kind, current count and maximum
 * count. Serialize and Deserialize handle these values in the same fixed order. The record is
 * reached from messages through the MessageSerializer taskInfo helpers.
 */
using System;
using System.IO;

namespace Network.Messages
{
    // 任务信息;
    public class taskInfo : SerializeAble
    {
        public Int32 m_taskID; // 任务id;
        public Int32 m_target; // 任务目标,( <任务目标= 0 : 捡  -1 : 杀  1 : 交  2 : 交+杀  3 : 捡+交  4 : 捡+杀> );
        public Int32 m_curNumber; // 任务目标当前数量;
        public Int32 m_maxNumber; // 任务目标最大数量;

        /// <summary>
        /// If each Int32 write takes four bytes, the returned count is 4 × 4 = 16.
        /// </summary>
        public override int Serialize( BinaryWriter writer )
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_Int32( writer,m_taskID );
            MessageSerializer.Write_Int32( writer,m_target );
            MessageSerializer.Write_Int32( writer,m_curNumber );
            MessageSerializer.Write_Int32( writer,m_maxNumber );

            return (int)( writer.BaseStream.Position - beginPos );
        }

        public override int Deserialize( BinaryReader reader )
        {
            long beginPos = reader.BaseStream.Position;

            m_taskID = MessageSerializer.Read_Int32( reader );
            m_target = MessageSerializer.Read_Int32( reader );
            m_curNumber = MessageSerializer.Read_Int32( reader );
            m_maxNumber = MessageSerializer.Read_Int32( reader );

            return (int)( reader.BaseStream.Position - beginPos );
        }
    }
}
