/*
 * Defines the message types for the DateLink, DatePushBox, DatePoolShooting and DateFindTreasure
 * exchanges. Requests carry only a Serialize method; replies carry only Deserialize plus a static
 * Create factory that builds and fills a fresh instance. Every Serialize and Deserialize records
 * the stream Position first and returns the distance moved, so the caller learns how much of the
 * stream the body took. The call order inside each of those methods is the wire layout, and
 * reordering it shifts every later field. DateMonsterPos is the one nested record, and
 * GS2U_MonsterMoveSync reads a list of it.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// Request with no fields: Serialize writes nothing, so the start and end Position are equal
    /// and it returns 0.
    /// </summary>
    public class U2GS_DateLink_Giveup_Requset : BaseMessage
    {
        /// <summary>
        /// ID holds the same value GetId returns; the two are written separately, so changing one
        /// without the other makes the constant and the instance disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_DateLink_Giveup_Requset;

        public override MessageType GetId() { return MessageType.MSG_U2GS_DateLink_Giveup_Requset; }

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;


            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }

     /// <summary>
     /// Reply holding a single ushort remainder value, filled only through Create or a direct
     /// Deserialize call.
     /// </summary>
     public class GS2U_DateLink_MainTime_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DateLink_MainTime_Sync;

        /// <summary>
        /// Builds a new instance and lets Deserialize advance the reader; the byte count
        /// Deserialize returns is dropped, so the reader's new Position is the only record of how
        /// much was consumed.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DateLink_MainTime_Sync tmp = new GS2U_DateLink_MainTime_Sync();
            tmp.Deserialize(s);
            return tmp;
        }



        public override MessageType GetId(){return MessageType.MSG_GS2U_DateLink_MainTime_Sync;}
        public ushort m_timeRemainder;



        /// <summary>
        /// Reads one UInt16 and returns the Position difference; for example a reader at Position
        /// 40 that ends at 42 gives 2.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
           long read_start_position = reader.BaseStream.Position;

            m_timeRemainder = MessageSerializer.Read_UInt16(reader);


            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
     /// <summary>
     /// Outbound request with a code, an x and z coordinate pair and a delete flag, written in
     /// declaration order.
     /// </summary>
     public class U2GS_DatePushBox_Request : BaseMessage
     {

         public const MessageType ID = MessageType.MSG_U2GS_DatePushBox_Request;
         public UInt64 m_code;
         public float m_x;
         public float m_z;
         public Boolean m_isDelete;


         public override MessageType GetId() {
             return MessageType.MSG_U2GS_DatePushBox_Request;
         }

         /// <summary>
         /// The four writes fix the layout: code first, then x, z, and the delete flag last;
         /// swapping any two changes which bytes land in which field for whoever decodes them.
         /// </summary>
         public override int Serialize(BinaryWriter writer) {

             long write_start_position = writer.BaseStream.Position;



             MessageSerializer.Write_UInt64(writer, m_code);
             MessageSerializer.Write_Single(writer, m_x);
             MessageSerializer.Write_Single(writer, m_z);
             MessageSerializer.Write_Boolean(writer, m_isDelete);
             return (int)(writer.BaseStream.Position - write_start_position);
         }

         }


/// <summary>
/// 推箱子推成功了
/// </summary>
    public class GS2U_DatePushBox_Succeed_Sync:BaseMessage
    {
        /// <summary>
        /// Reply decoded only through Create, which returns a fresh instance per call.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_DatePushBox_Succeed_Sync;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DatePushBox_Succeed_Sync tmp = new GS2U_DatePushBox_Succeed_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_DatePushBox_Succeed_Sync; }

        public Boolean m_isSucceed;
        public Boolean m_isDelete;
        public UInt64 m_code;
        public float m_x;
        public float m_z;
        public UInt16 m_score;




        /// <summary>
        /// Reads the two flags before the code and coordinates, then the score last; this differs
        /// from U2GS_DatePushBox_Request, which puts its delete flag after the coordinates, so one
        /// layout cannot be used to read the other.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;



            m_isSucceed = MessageSerializer.Read_Boolean(reader);
            m_isDelete = MessageSerializer.Read_Boolean(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_z = MessageSerializer.Read_Single(reader);
            m_score = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
    /// <summary>
    /// 推箱子游戏开局同步
    /// </summary>
    public class GS2U_DatePushBox_Welcome_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DatePushBox_Welcome_Sync;
        public UInt16 m_timeForBegin;
        public UInt16 m_timeForEnd;
        public UInt16 m_score;
        /// <summary>
        /// Filled by ReadList_Byte after the three UInt16 values, so the list always sits at the
        /// end of the body.
        /// </summary>
        public List<byte> m_listGemMatrix;


        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DatePushBox_Welcome_Sync tmp = new GS2U_DatePushBox_Welcome_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_DatePushBox_Welcome_Sync; }

        /// <summary>
        /// Reads begin time, end time and score in that order, then the byte list.
        /// GS2U_DatePoolShooting_Welcome_Sync and GS2U_DateFindTreasure_Welcome_Sync start with the
        /// same three fields but have no list after them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_timeForBegin = MessageSerializer.Read_UInt16(reader);
            m_timeForEnd = MessageSerializer.Read_UInt16(reader);
            m_score = MessageSerializer.Read_UInt16(reader);
            m_listGemMatrix = MessageSerializer.ReadList_Byte(reader);
      



            return (int)(reader.BaseStream.Position - read_start_position);
        }

    }

     /// <summary>
     /// Reply with a code and an x, z position, read in the same order that DateMonsterPos and
     /// U2GS_DatePushBox_Request use for those three fields.
     /// </summary>
     public class GS2U_DatePushBox_GreateNPC_Sync:BaseMessage
        {
            public const MessageType ID= MessageType.MSG_GS2U_DatePushBox_GreateNPC_Sync;
            public UInt64 m_code;
            public float m_x;
            public float m_z;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_DatePushBox_GreateNPC_Sync tmp = new GS2U_DatePushBox_GreateNPC_Sync();
                tmp.Deserialize(s);
                return tmp;
            }

            public override MessageType GetId() { return MessageType.MSG_GS2U_DatePushBox_GreateNPC_Sync; }

            public override int Deserialize(BinaryReader reader)
            {
                long read_start_position = reader.BaseStream.Position;

                m_code = MessageSerializer.Read_UInt64(reader);
                m_x = MessageSerializer.Read_Single(reader);
                m_z = MessageSerializer.Read_Single(reader);


                return (int)(reader.BaseStream.Position - read_start_position);
            }
     }

    /// <summary>
    /// Reply whose whole body is one UInt32 refresh count.
    /// </summary>
    public class GS2U_Date_ResetBox_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Date_ResetBox_Sync;
        public UInt32 m_refreshNum;


        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_ResetBox_Sync tmp = new GS2U_Date_ResetBox_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_ResetBox_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_refreshNum = MessageSerializer.Read_UInt32(reader);


            
            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
    /// <summary>
    /// Same three UInt16 fields as GS2U_DatePushBox_Welcome_Sync but without the trailing byte
    /// list, so a body from one cannot be read as the other.
    /// </summary>
    public class GS2U_DatePoolShooting_Welcome_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DatePoolShooting_Welcome_Sync;
        public UInt16 m_timeForBegin;
        public UInt16 m_timeForEnd;
        public UInt16 m_score;


        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DatePoolShooting_Welcome_Sync tmp = new GS2U_DatePoolShooting_Welcome_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_DatePoolShooting_Welcome_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_timeForBegin = MessageSerializer.Read_UInt16(reader);
            m_timeForEnd = MessageSerializer.Read_UInt16(reader);
            m_score = MessageSerializer.Read_UInt16(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
    /// <summary>
    /// Reply whose whole body is one byte list of position indexes, decoded by ReadList_Byte.
    /// </summary>
    public class GS2U_Date_ResetPoolShooting_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Date_ResetPoolShooting_Sync;
        public List<byte> m_listPoolShootingPosIndex;


        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_ResetPoolShooting_Sync tmp = new GS2U_Date_ResetPoolShooting_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_ResetPoolShooting_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_listPoolShootingPosIndex = MessageSerializer.ReadList_Byte(reader);


            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }
    /// <summary>
    /// Reply carrying the score first, then the two hit flags, A before B.
    /// </summary>
    public class GS2U_Date_RefreshSocre_Sync:BaseMessage
    {

        public const MessageType ID = MessageType.MSG_GS2U_Date_RefreshSocre_Sync;
         public UInt16 m_score;
         public Boolean m_hitA;
         public Boolean m_hitB;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_RefreshSocre_Sync tmp = new GS2U_Date_RefreshSocre_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_RefreshSocre_Sync; }

        /// <summary>
        /// Three reads in a fixed order; for a reader at Position 100 that ends at 104 the method
        /// returns 4.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

           
            m_score = MessageSerializer.Read_UInt16(reader);
            m_hitA = MessageSerializer.Read_Boolean(reader);
            m_hitB = MessageSerializer.Read_Boolean(reader);


            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    /// <summary>
    /// Request with no fields, like U2GS_DateLink_Giveup_Requset; Serialize leaves the stream where
    /// it was and returns 0.
    /// </summary>
    public class U2GS_DateShooting_Over : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DateShooting_Over;

        public override MessageType GetId() { return MessageType.MSG_U2GS_DateShooting_Over; }

        public override int Serialize(BinaryWriter writer)
        {
			long write_start_position = writer.BaseStream.Position;


            return (int)(writer.BaseStream.Position - write_start_position);
        }
    }
    /// <summary>
    /// Same layout as GS2U_DatePoolShooting_Welcome_Sync: begin time, end time and score; only the
    /// ID differs.
    /// </summary>
    public class GS2U_DateFindTreasure_Welcome_Sync : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DateFindTreasure_Welcome_Sync;
        public UInt16 m_timeForBegin;
        public UInt16 m_timeForEnd;
        public UInt16 m_score;


        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DateFindTreasure_Welcome_Sync tmp = new GS2U_DateFindTreasure_Welcome_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_DateFindTreasure_Welcome_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_timeForBegin = MessageSerializer.Read_UInt16(reader);
            m_timeForEnd = MessageSerializer.Read_UInt16(reader);
            m_score = MessageSerializer.Read_UInt16(reader);



            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

    /// <summary>
    /// Reply with no fields. Deserialize reads nothing and returns 0, leaving the reader at its
    /// starting Position for whatever comes next.
    /// </summary>
    public class GS2U_Date_ResetFindTreasure_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Date_ResetFindTreasure_Sync;




        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_ResetFindTreasure_Sync tmp = new GS2U_Date_ResetFindTreasure_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_ResetFindTreasure_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;


            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

     /// <summary>
     /// Reply carrying a single UInt16 score.
     /// </summary>
     public class GS2U_Date_FindTreasure_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Date_FindTreasure_Sync;
         public UInt16 m_score;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_FindTreasure_Sync tmp = new GS2U_Date_FindTreasure_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_FindTreasure_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_score = MessageSerializer.Read_UInt16(reader);


            return (int)(reader.BaseStream.Position - read_start_position);
        }
     }

     /// <summary>
     /// Reply with no fields; Deserialize does not move the reader and returns 0, and Create still
     /// returns a new instance on each call.
     /// </summary>
     public class GS2U_Date_PlayerAnimation_Sync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Date_PlayerAnimation_Sync;

        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Date_PlayerAnimation_Sync tmp = new GS2U_Date_PlayerAnimation_Sync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_Date_PlayerAnimation_Sync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;


            return (int)(reader.BaseStream.Position - read_start_position);
        }
    }

     /// <summary>
     /// Nested record of a code plus x and z; Serialize and Deserialize handle the same three
     /// fields in the same order, so either side can read what the other writes.
     /// </summary>
     public class DateMonsterPos : SerializeAble
{
  
   public UInt64 m_code;
   public float m_x;
   public float m_z;

       public override int Serialize(BinaryWriter writer)
        {
            long write_start_position = writer.BaseStream.Position;


            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_z);

            return (int)(writer.BaseStream.Position - write_start_position);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            m_code= MessageSerializer.Read_UInt64(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_z = MessageSerializer.Read_Single(reader);

            return (int)(reader.BaseStream.Position - read_start_position);
        }
}

     /// <summary>
     /// Reply whose whole body is a list of DateMonsterPos, with each element decoded by the
     /// DateMonsterPos list reader.
     /// </summary>
     public class GS2U_MonsterMoveSync:BaseMessage
     {

         public const MessageType ID = MessageType.MSG_GS2U_MonsterMoveSync;
         public List<DateMonsterPos> m_monsterPosList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MonsterMoveSync tmp = new GS2U_MonsterMoveSync();
            tmp.Deserialize(s);
            return tmp;
        }

        public override MessageType GetId() { return MessageType.MSG_GS2U_MonsterMoveSync; }

        public override int Deserialize(BinaryReader reader)
        {
            long read_start_position = reader.BaseStream.Position;

            // The only read in this message, so the returned count covers the entire list.
            m_monsterPosList = MessageSerializer.ReadList_DateMonsterPos(reader);


            return (int)(reader.BaseStream.Position - read_start_position);
        }
     }

}
