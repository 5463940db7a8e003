/*
 * Defines the binary messages for the Alive mode. Client requests for applying, cancelling and
 * entering a safe area carry no payload. Server messages report the applying group, a cancelled
 * role, the map state with a list of per-role records, one role record, a list of positions and a
 * carrier position. AliveRole and AliveRolePos are reusable records that both write and read
 * themselves, and they are embedded in the sync messages through MessageSerializer's single-item
 * and list helpers. Every method returns bytes handled as the change in stream position, and the
 * order of fields in each method is the wire order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network
{
	namespace Messages
	{
        #region AliveRole
        /// <summary>
        /// All ten fields are written and read in the same fixed order. Serialize and Deserialize
        /// must stay exact mirrors, or every field after the first mismatch is read from the wrong
        /// bytes.
        /// </summary>
        public class AliveRole : SerializeAble
        {
            public UInt64 m_roleID = 0;
            /// <summary>
            /// Null by default. Serialize passes it to Write_CrossRoleBase as it is, so that helper
            /// decides how a missing role is encoded.
            /// </summary>
            public CrossRoleBase m_role = null;
            public List<ushort> m_listVE = null;//极限词条
            public UInt16 m_countKill = 0;
            public UInt16 m_countDead = 0;
            public bool m_isGiveUp = false;
            public byte m_rankID = 0; //0代表排名尚未出来 1-7代表排名
            public UInt64 m_timeDead = 0;  //阵亡时间
            public bool m_isRevive = false;//是否复活
            public UInt16 m_deadRank = 0; //阵亡排名

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;

                // The nested role and the UInt16 list come early and their length depends on their
                // content, so the fields after them have no fixed offset within the record.
                MessageSerializer.Write_UInt64(writer, m_roleID);
                MessageSerializer.Write_CrossRoleBase(writer, m_role);
                MessageSerializer.WriteList_UInt16(writer, m_listVE);
                MessageSerializer.Write_UInt16(writer, m_countKill);
                MessageSerializer.Write_UInt16(writer, m_countDead);
                MessageSerializer.Write_Boolean(writer, m_isGiveUp);
                // Written as a single byte, which is enough for the 0 to 7 values described on the
                // field.
                MessageSerializer.Write_Byte(writer, m_rankID);
                MessageSerializer.Write_UInt64(writer, m_timeDead);
                MessageSerializer.Write_Boolean(writer, m_isRevive);
                MessageSerializer.Write_UInt16(writer, m_deadRank);

                return (int)(writer.BaseStream.Position - startPos);
            }

            /// <summary>
            /// Reads in the same order that Serialize writes. A caller holding the returned count
            /// can skip past exactly one record.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;

                m_roleID = MessageSerializer.Read_UInt64(reader);
                m_role = MessageSerializer.Read_CrossRoleBase(reader);
                m_listVE = MessageSerializer.ReadList_UInt16(reader);
                m_countKill = MessageSerializer.Read_UInt16(reader);
                m_countDead = MessageSerializer.Read_UInt16(reader);
                m_isGiveUp = MessageSerializer.Read_Boolean(reader);
                m_rankID = MessageSerializer.Read_Byte(reader);
                m_timeDead = MessageSerializer.Read_UInt64(reader);
                m_isRevive = MessageSerializer.Read_Boolean(reader);
                m_deadRank = MessageSerializer.Read_UInt16(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 玩家申请
        /// <summary>
        /// Has no fields. Serialize writes nothing, so the start and end positions match and it
        /// returns 0.
        /// </summary>
        public class U2GS_AliveApply_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_AliveApply_Request;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AliveApply_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;


                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// The fields have no initializers, so before Deserialize they are 0, 0 and null.
        /// </summary>
        public class GS2U_AliveApply_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_AliveApply_Ack;

            public UInt64 m_applyID;
            public UInt64 m_leaderID;
            public List<CrossRoleBase> m_members;

            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AliveApply_Ack ret = new GS2U_AliveApply_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AliveApply_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                // The two ids come before the member list, so both are read at fixed positions
                // from the start of the payload.
                m_applyID = MessageSerializer.Read_UInt64(reader);
                m_leaderID = MessageSerializer.Read_UInt64(reader);
                m_members = MessageSerializer.ReadList_CrossRoleBase(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 玩家取消申请
        /// <summary>
        /// Another request with an empty payload. Serialize returns 0.
        /// </summary>
        public class U2GS_AliveCancel_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_AliveCancel_Request;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AliveCancel_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;


                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// Carries one CrossRoleBase, decoded by Read_CrossRoleBase.
        /// </summary>
        public class GS2U_AliveCancel_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_AliveCancel_Ack;

            public CrossRoleBase m_role;

            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AliveCancel_Ack ret = new GS2U_AliveCancel_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AliveCancel_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_role = MessageSerializer.Read_CrossRoleBase(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

		#region 战域状态更新
		/// <summary>
		/// The payload is a state byte, remaining seconds as UInt16, the role list, then the
		/// invalid flag. Because m_isInvalid comes after the variable-length list, it can only be
		/// read once the whole list has been consumed.
		/// </summary>
		public class GS2U_AliveMapState_Sync : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_GS2U_AliveMapState_Sync;
			public byte m_state;
			public UInt16 m_sec;
			public List<AliveRole> m_listRole;
			public bool m_isInvalid = false;

			public static BaseMessage Create(BinaryReader s)
			{
				GS2U_AliveMapState_Sync ret = new GS2U_AliveMapState_Sync();
				ret.Deserialize(s);
				return ret;
			}

			public override MessageType GetId()
			{
				return MessageType.MSG_GS2U_AliveMapState_Sync;
			}

			public override int Deserialize(BinaryReader reader)
			{
				long startPos = reader.BaseStream.Position;
				m_state = MessageSerializer.Read_Byte(reader);
				// UInt16 limits this count to 65535.
				m_sec = MessageSerializer.Read_UInt16(reader);
                m_listRole = MessageSerializer.ReadList_AliveRole(reader);
				// Overwrites the false default with the value sent.
				m_isInvalid = MessageSerializer.Read_Boolean(reader);

				return (int)(reader.BaseStream.Position - startPos);
			}
		}
		#endregion

		#region 玩家战场信息
		/// <summary>
		/// Carries a single AliveRole, where the map state message carries a list of them.
		/// </summary>
		public class GS2U_AliveRole_Sync : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_GS2U_AliveRole_Sync;
			public AliveRole m_role;

			public static BaseMessage Create(BinaryReader s)
			{
				GS2U_AliveRole_Sync ret = new GS2U_AliveRole_Sync();
				ret.Deserialize(s);
				return ret;
			}

			public override MessageType GetId()
			{
				return MessageType.MSG_GS2U_AliveRole_Sync;
			}

			public override int Deserialize(BinaryReader reader)
			{
				long startPos = reader.BaseStream.Position;
				m_role = MessageSerializer.Read_AliveRole(reader);

				return (int)(reader.BaseStream.Position - startPos);
			}
		}
        #endregion

        #region AliveRolePos
        /// <summary>
        /// The layout is id, level, career, race, sex, head, x, y. Serialize and Deserialize follow
        /// it in the same order.
        /// </summary>
        public class AliveRolePos : SerializeAble
        {
            public UInt64 m_id = 0;
            public UInt16 m_level = 0;
            /// <summary>
            /// m_career is unsigned and paired with Write_UInt32 and Read_UInt32, while m_head is
            /// signed and paired with Write_Int32 and Read_Int32. A changed field type needs the
            /// matching helper on both sides.
            /// </summary>
            public uint m_career;
            public byte m_race;
            public byte m_sex;
            public int m_head;
            /// <summary>
            /// Plain floats read with Read_Single. They are the last two fields, so they sit at the
            /// end of each record.
            /// </summary>
            public float m_x;
            public float m_y;

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt64(writer, m_id);
                MessageSerializer.Write_UInt16(writer, m_level);
                MessageSerializer.Write_UInt32(writer, m_career);
                MessageSerializer.Write_Byte(writer, m_race);
                MessageSerializer.Write_Byte(writer, m_sex);
                MessageSerializer.Write_Int32(writer, m_head);
                MessageSerializer.Write_Single(writer, m_x);
                MessageSerializer.Write_Single(writer, m_y);

                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_id = MessageSerializer.Read_UInt64(reader);
                m_level = MessageSerializer.Read_UInt16(reader);
                m_career = MessageSerializer.Read_UInt32(reader);
                m_race = MessageSerializer.Read_Byte(reader);
                m_sex = MessageSerializer.Read_Byte(reader);
                m_head = MessageSerializer.Read_Int32(reader);
                m_x = MessageSerializer.Read_Single(reader);
                m_y = MessageSerializer.Read_Single(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion      

        #region 位置小地图
        /// <summary>
        /// Sends all positions in one list. m_listPos stays null until Deserialize reads it.
        /// </summary>
        public class GS2U_AliveRolePos_Sync : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_AliveRolePos_Sync;

            public List<AliveRolePos> m_listPos = null;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AliveRolePos_Sync ret = new GS2U_AliveRolePos_Sync();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AliveRolePos_Sync;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_listPos = MessageSerializer.ReadList_AliveRolePos(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 飞机位置
        /// <summary>
        /// Two floats for position come first, followed by a UInt32 time value.
        /// </summary>
        public class GS2U_AliveCarrier_Sync : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_AliveCarrier_Sync;

            public float m_x;
            public float m_y;
            public UInt32 m_time;

            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AliveCarrier_Sync ret = new GS2U_AliveCarrier_Sync();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AliveCarrier_Sync;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_x = MessageSerializer.Read_Single(reader);
                m_y = MessageSerializer.Read_Single(reader);
                m_time = MessageSerializer.Read_UInt32(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 玩家要求进入安全区
        /// <summary>
        /// Empty payload. Serialize leaves the stream where it was and returns 0.
        /// </summary>
        public class U2GS_AliveEnterSafeArea_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_AliveEnterSafeArea_Request;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_AliveEnterSafeArea_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;

                return (int)(writer.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 回复进入安全区
        /// <summary>
        /// Has no fields. It is recognised only by its MessageType.
        /// </summary>
        public class GS2U_AliveEnterSafeArea_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_AliveEnterSafeArea_Ack;

            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_AliveEnterSafeArea_Ack ret = new GS2U_AliveEnterSafeArea_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_AliveEnterSafeArea_Ack;
            }

            /// <summary>
            /// Nothing is read, so the position does not move. For example, it is 40 before and
            /// after, and the method returns 0.
            /// </summary>
            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion
    }
}
