/*
 * Defines the binary wire form of monster book messages. Client requests to unlock an entry or
 * claim its reward carry one 16-bit id and only implement Serialize. Server acknowledgements, the
 * pending-lists sync and the new-map sync only implement Deserialize, and each offers a static
 * Create that builds an instance straight from a BinaryReader. TitleData is a separate record of
 * five unsigned 32-bit values that can both write and read itself. Every method returns the number
 * of bytes it handled, computed as the change in stream position, and the order of calls inside
 * each method is the byte order on the wire.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network
{
	namespace Messages
	{
        #region TitleData
        /// <summary>
        /// Serialize and Deserialize must list the five fields in the same order: title1, title2,
        /// title3, color, background. All five share one type, so swapping two lines in only one
        /// method would put values in the wrong fields without raising any error.
        /// </summary>
        public class TitleData : SerializeAble
        {
            public uint m_title1 = 0;
            public uint m_title2 = 0;
            public uint m_title3 = 0;
            public uint m_color = 0;
            public uint m_background = 0;

            public override int Serialize(BinaryWriter writer)
            {
                // Saving the position first lets the method report its length wherever the record
                // starts in the stream. For example, starting at 12 and ending at 32 returns 20.
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt32(writer, m_title1);
                MessageSerializer.Write_UInt32(writer, m_title2);
                MessageSerializer.Write_UInt32(writer, m_title3);
                MessageSerializer.Write_UInt32(writer, m_color);
                MessageSerializer.Write_UInt32(writer, m_background);

                // The long difference is narrowed to int to fit the override's return type.
                return (int)(writer.BaseStream.Position - startPos);
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_title1 = MessageSerializer.Read_UInt32(reader);
                m_title2 = MessageSerializer.Read_UInt32(reader);
                m_title3 = MessageSerializer.Read_UInt32(reader);
                m_color = MessageSerializer.Read_UInt32(reader);
                m_background = MessageSerializer.Read_UInt32(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion

        #region 图鉴

        /// <summary>
        /// Only the entry id is read. If the payload held more bytes, they would stay unread in the
        /// stream after Deserialize returns.
        /// </summary>
        public class GS2U_MonsterBookSnap_Ack : BaseMessage
		{
			/// <summary>
			/// This hides the base ID. GetId returns the same MessageType, so the two must be
			/// changed together.
			/// </summary>
			public new const MessageType ID = MessageType.MSG_GS2U_MonsterBookSnap_Ack;

			public UInt16 m_id = 0;


			/// <summary>
			/// Builds an empty instance and fills it from the reader. The byte count returned by
			/// Deserialize is dropped, so the caller sees how far the read went only through the
			/// stream's own position.
			/// </summary>
			public static BaseMessage Create(BinaryReader s)
			{
				GS2U_MonsterBookSnap_Ack ret = new GS2U_MonsterBookSnap_Ack();
				ret.Deserialize(s);
				return ret;
			}

			public override MessageType GetId()
			{
				return MessageType.MSG_GS2U_MonsterBookSnap_Ack;
			}

			public override int Deserialize(BinaryReader reader)
			{
				long startPos = reader.BaseStream.Position;
				m_id = MessageSerializer.Read_UInt16(reader);

				return (int)(reader.BaseStream.Position - startPos);
			}
		}

        #endregion

        #region 解锁

        /// <summary>
        /// Only Serialize is overridden, so this type is built and filled on the sending side. m_id
        /// goes out as 0 if the caller never sets it.
        /// </summary>
        public class U2GS_MonsterBookUnlock_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_MonsterBookUnlock_Request;

            public UInt16 m_id = 0;


            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_MonsterBookUnlock_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;
                MessageSerializer.Write_UInt16(writer, m_id);

                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// Mirrors the unlock request's layout on the reading side: one UInt16 id and nothing else.
        /// </summary>
        public class GS2U_MonsterBookUnlock_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_MonsterBookUnlock_Ack;

            public UInt16 m_id = 0;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_MonsterBookUnlock_Ack ret = new GS2U_MonsterBookUnlock_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_MonsterBookUnlock_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_id = MessageSerializer.Read_UInt16(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }

        #endregion

        #region 领取

        /// <summary>
        /// Same layout as the unlock request, a single UInt16 id. The two messages differ only in
        /// their MessageType.
        /// </summary>
        public class U2GS_MonsterBookReward_Request : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_U2GS_MonsterBookReward_Request;

			public UInt16 m_id = 0;


			public override MessageType GetId()
			{
				return MessageType.MSG_U2GS_MonsterBookReward_Request;
			}

			public override int Serialize(BinaryWriter writer)
			{
				long startPos = writer.BaseStream.Position;
				MessageSerializer.Write_UInt16(writer, m_id);

				return (int)(writer.BaseStream.Position - startPos);
			}
		}

		public class GS2U_MonsterBookReward_Ack : BaseMessage
		{
			public new const MessageType ID = MessageType.MSG_GS2U_MonsterBookReward_Ack;

			public UInt16 m_id = 0;


			public static BaseMessage Create(BinaryReader s)
			{
				GS2U_MonsterBookReward_Ack ret = new GS2U_MonsterBookReward_Ack();
				ret.Deserialize(s);
				return ret;
			}

			public override MessageType GetId()
			{
				return MessageType.MSG_GS2U_MonsterBookReward_Ack;
			}

			public override int Deserialize(BinaryReader reader)
			{
				long startPos = reader.BaseStream.Position;
				m_id = MessageSerializer.Read_UInt16(reader);

				return (int)(reader.BaseStream.Position - startPos);
			}
		}

        #endregion

        #region 同步

        /// <summary>
        /// Both lists stay null until Deserialize runs. What they hold for an empty list on the
        /// wire is decided by MessageSerializer.ReadList_UInt16.
        /// </summary>
        public class GS2U_MonsterBookNeed_Sync : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_MonsterBookNeed_Sync;

            public List<UInt16> m_listUnlockID = null;
            public List<UInt16> m_listRewardID = null;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_MonsterBookNeed_Sync ret = new GS2U_MonsterBookNeed_Sync();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_MonsterBookNeed_Sync;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                // Unlock ids are read before reward ids. Because both lists have the same element
                // type, swapping these two lines would exchange their contents silently.
                m_listUnlockID = MessageSerializer.ReadList_UInt16(reader);
                m_listRewardID = MessageSerializer.ReadList_UInt16(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }

        #endregion

        #region 进入新地图

        /// <summary>
        /// Carries only a map id, read as a UInt16.
        /// </summary>
        public class GS2U_MonsterBookEnterNewMap_Sync : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_MonsterBookEnterNewMap_Sync;

            public UInt16 m_mapid = 0;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_MonsterBookEnterNewMap_Sync ret = new GS2U_MonsterBookEnterNewMap_Sync();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_MonsterBookEnterNewMap_Sync;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                m_mapid = MessageSerializer.Read_UInt16(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }

        #endregion
    }
}
