/*
 * Holds messages for location reporting, nearby-role lookup and a gift claim. The client reports
 * latitude and longitude as two floats, or asks for roles around a point within a distance. The
 * server answer echoes the point and distance and carries a list of LBSRole records, each writing
 * and reading its fifteen fields in one fixed order. The gift request and its ack carry no
 * payload. Each method returns the bytes it handled as the change in stream position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Network
{
	namespace Messages
	{
        #region 位置上报
        public class U2GS_LBS_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_LBS_Request;

            public float m_lat = 0;
            public float m_lng = 0;


            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_LBS_Request;
            }

            /// <summary>
            /// Latitude is written before longitude. Both are floats, so swapping them would go
            /// unnoticed at the wire level.
            /// </summary>
            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Single(writer, m_lat);
                MessageSerializer.Write_Single(writer, m_lng);


                return (int)(writer.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 附近玩家
        /// <summary>
        /// The first two fields follow the order of U2GS_LBS_Request, and m_dist is appended after
        /// them.
        /// </summary>
        public class U2GS_LBS_BesideRole_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_LBS_BesideRole_Request;

            public float m_lat = 0;
            public float m_lng = 0;
            public float m_dist = 0;


            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_LBS_BesideRole_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_Single(writer, m_lat);
                MessageSerializer.Write_Single(writer, m_lng);
                MessageSerializer.Write_Single(writer, m_dist);


                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// Serialize and Deserialize list all fifteen fields in the same order. The two strings and
        /// the face byte list vary in length, so every field after m_name has no fixed offset.
        /// </summary>
        public class LBSRole : SerializeAble
        {
            public UInt64 m_id = 0;
            /// <summary>
            /// Both strings start as string.Empty, so a freshly built record passes non-null
            /// strings to Write_String. m_face, by contrast, stays null unless it is set.
            /// </summary>
            public string m_name = string.Empty;        //名字
            public string m_server = string.Empty;
            public UInt16 m_level = 0;
            public uint m_career;
            public byte m_race;
            public byte m_sex;
            public int m_head;
            public List<byte> m_face = null;
            public UInt64 m_maxForceAll = 0;
            public byte m_frt = 0;
            public UInt64 m_homeID = 0;
            public float m_lat = 0;
            public float m_lng = 0;
            public float m_dist = 0;

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_id);
                MessageSerializer.Write_String(writer, m_name);
                MessageSerializer.Write_String(writer, m_server);
                MessageSerializer.Write_UInt16(writer, m_level);
                MessageSerializer.Write_UInt32(writer, m_career);
                MessageSerializer.Write_Byte(writer, m_race);
                MessageSerializer.Write_Byte(writer, m_sex);
                MessageSerializer.Write_Int32(writer, m_head);
                // The face bytes go out as a list through WriteList_Byte and are read back with
                // ReadList_Byte in the same position.
                MessageSerializer.WriteList_Byte(writer, m_face);
                MessageSerializer.Write_UInt64(writer, m_maxForceAll);
                MessageSerializer.Write_Byte(writer, m_frt);
                MessageSerializer.Write_UInt64(writer, m_homeID);
                MessageSerializer.Write_Single(writer, m_lat);
                MessageSerializer.Write_Single(writer, m_lng);
                MessageSerializer.Write_Single(writer, m_dist);

                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_id = MessageSerializer.Read_UInt64(reader);
                m_name = MessageSerializer.Read_String(reader);
                m_server = MessageSerializer.Read_String(reader);
                m_level = MessageSerializer.Read_UInt16(reader);
                m_career = MessageSerializer.Read_UInt32(reader);
                m_race = MessageSerializer.Read_Byte(reader);
                m_sex = MessageSerializer.Read_Byte(reader);
                m_head = MessageSerializer.Read_Int32(reader);
                m_face = MessageSerializer.ReadList_Byte(reader);
                m_maxForceAll = MessageSerializer.Read_UInt64(reader);
                m_frt = MessageSerializer.Read_Byte(reader);
                m_homeID = MessageSerializer.Read_UInt64(reader);
                m_lat = MessageSerializer.Read_Single(reader);
                m_lng = MessageSerializer.Read_Single(reader);
                m_dist = MessageSerializer.Read_Single(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// The point and distance are read before the role list, in the same order as the request
        /// sends them.
        /// </summary>
        public class GS2U_LBS_BesideRole_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_LBS_BesideRole_Ack;

            public float m_lat = 0;
            public float m_lng = 0;
            public float m_dist = 0;
            public List<LBSRole> m_listRole = null;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_LBS_BesideRole_Ack ret = new GS2U_LBS_BesideRole_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_LBS_BesideRole_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_lat = MessageSerializer.Read_Single(reader);
                m_lng = MessageSerializer.Read_Single(reader);
                m_dist = MessageSerializer.Read_Single(reader);
                // Each element is one LBSRole record. The list is read last, after the three fixed
                // floats.
                m_listRole = MessageSerializer.ReadList_LBSRole(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 领取商业礼包
        /// <summary>
        /// Empty payload. Serialize returns 0.
        /// </summary>
        public class U2GS_BusinessSupperGift_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_BusinessSupperGift_Request;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_BusinessSupperGift_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;


                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// Has no fields. Deserialize returns 0, and the message is identified by its type alone.
        /// </summary>
        public class GS2U_BusinessSupperGift_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_BusinessSupperGift_Ack;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_BusinessSupperGift_Ack ret = new GS2U_BusinessSupperGift_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_BusinessSupperGift_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;


                return (int)(reader.BaseStream.Position - startPos);
            }
        }

        #endregion
    }
}
