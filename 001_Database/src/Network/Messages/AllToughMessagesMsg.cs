/*
 * Defines the binary bodies of a set of messages that travel in two directions. Classes prefixed
 * U2GS_ override only Serialize and write their public fields in a fixed order. Classes prefixed
 * GS2U_ override only Deserialize and fill their fields from a reader; each also has a static
 * Create that builds an instance straight from a BinaryReader. The records MissionObjectInfo,
 * TaskUseItem, CopyObj, CopyMapDropItem and CoinData implement both directions, and the larger
 * messages read them as lists through MessageSerializer's ReadList_ helpers. Every Serialize and
 * Deserialize reports the bytes it handled as the stream position after minus the position before,
 * so the stream must support Position.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// One entry of GS2U_MissionObjectList. Serialize and Deserialize handle m_code, m_id, m_x, m_y
	/// and m_rotW in the same order. That order is the whole format, because nothing in the stream
	/// names the fields.
	/// </summary>
	public class MissionObjectInfo : SerializeAble
	{
		/// <summary>
		/// Returns the bytes written, taken as the stream position after the five writes minus the
		/// position before. If the position is 100 before and 124 after, it returns 24. The long
		/// difference is narrowed to int.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_code);
            MessageSerializer.Write_UInt32(writer, this.m_id);
            MessageSerializer.Write_Single(writer, this.m_x);
            MessageSerializer.Write_Single(writer, this.m_y);
            MessageSerializer.Write_Single(writer, this.m_rotW);

			return (int)(writer.BaseStream.Position - startposition);
		}

		/// <summary>
		/// Must read in exactly the order Serialize writes. Swapping two reads of the same type,
		/// such as m_x and m_y, would not fail but would silently exchange the values.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startposition = reader.BaseStream.Position;

            // Reads start at whatever position the reader is already at, so the caller must have
            // consumed everything before this record.
            this.m_code = MessageSerializer.Read_UInt64(reader);
            this.m_id = MessageSerializer.Read_UInt32(reader);
            this.m_x = MessageSerializer.Read_Single(reader);
            this.m_y = MessageSerializer.Read_Single(reader);
            this.m_rotW = MessageSerializer.Read_Single(reader);

			return (int)(reader.BaseStream.Position - startposition);
		}

		/// <summary>
		/// The order these fields are declared in does not affect the format; only the order of the
		/// Read_ and Write_ calls does.
		/// </summary>
		public ulong m_code;
		public uint m_id;
		public float m_x;
		public float m_y;
		public float m_rotW;
	}

	/// <summary>
	/// The message body is only a list of MissionObjectInfo records. How the list's length is
	/// encoded is left entirely to MessageSerializer.ReadList_MissionObjectInfo.
	/// </summary>
	public class GS2U_MissionObjectList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_MissionObjectList;
		/// <summary>
		/// Factory for this message: it makes an empty instance, fills it from the reader's current
		/// position and returns it typed as BaseMessage. The byte count that Deserialize returns is
		/// discarded.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_MissionObjectList _GS2U_MissionObjectList = new GS2U_MissionObjectList();
			_GS2U_MissionObjectList.Deserialize(s);
			return _GS2U_MissionObjectList;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_MissionObjectList;
		}

		/// <summary>
		/// Because the body is a single list, the returned count is just the bytes that
		/// ReadList_MissionObjectInfo consumed.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startposition = reader.BaseStream.Position;

            this.m_missionObj_list = MessageSerializer.ReadList_MissionObjectInfo(reader);

			return (int)(reader.BaseStream.Position - startposition);
		}

		/// <summary>
		/// Stays null until Deserialize runs, and each call replaces it with the list the helper
		/// returns.
		/// </summary>
		public List<MissionObjectInfo> m_missionObj_list;
	}
	
	/// <summary>
	/// Writes and reads the same five fields, with the same types and order, as MissionObjectInfo,
	/// so both records share one byte layout. They are separate classes, so changing one layout
	/// leaves the other as it is.
	/// </summary>
	public class TaskUseItem : SerializeAble
	{
		public override int Serialize(BinaryWriter writer)
		{
			long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_code);
            MessageSerializer.Write_UInt32(writer, this.m_id);
            MessageSerializer.Write_Single(writer, this.m_x);
            MessageSerializer.Write_Single(writer, this.m_y);
            MessageSerializer.Write_Single(writer, this.m_rotW);

			return (int)(writer.BaseStream.Position - startposition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startposition = reader.BaseStream.Position;

            this.m_code = MessageSerializer.Read_UInt64(reader);
            this.m_id = MessageSerializer.Read_UInt32(reader);
            this.m_x = MessageSerializer.Read_Single(reader);
            this.m_y = MessageSerializer.Read_Single(reader);
            this.m_rotW = MessageSerializer.Read_Single(reader);

			return (int)(reader.BaseStream.Position - startposition);
		}

		public ulong m_code;
		public uint m_id;
		public float m_x;
		public float m_y;
		public float m_rotW;
	}

	/// <summary>
	/// Counterpart of GS2U_MissionObjectList for TaskUseItem entries. It follows the same Create,
	/// GetId and Deserialize pattern with a single list as the body.
	/// </summary>
	public class GS2U_TaskUseItemList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_TaskUseItemList;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_TaskUseItemList _GS2U_TaskUseItemList = new GS2U_TaskUseItemList();
			_GS2U_TaskUseItemList.Deserialize(s);
			return _GS2U_TaskUseItemList;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_TaskUseItemList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startposition = reader.BaseStream.Position;

            // The list helper used here must match the element type. Reading with
            // ReadList_MissionObjectInfo would consume the same bytes but yield the wrong class.
            this.m_useItemlist = MessageSerializer.ReadList_TaskUseItem(reader);

			return (int)(reader.BaseStream.Position - startposition);
		}

		/// <summary>
		/// Null until Deserialize assigns it.
		/// </summary>
		public List<TaskUseItem> m_useItemlist;
	}


    // 查看好友位置
    public class U2GS_getFriendPos : BaseMessage
    {
        /// <summary>
        /// ID and GetId both name the same MessageType; if one is changed, the other must change
        /// with it.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_getFriendPos;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_getFriendPos;
        }
        /// <summary>
        /// Writes only m_friendID, so the whole body is one UInt64. Any new field must be appended
        /// here and in the reader on the other side, in the same position.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_friendID);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public UInt64 m_friendID;
    }

    /// <summary>
    /// -超时空石
    /// </summary>
    public class U2GS_Transfer2NewPos : BaseMessage
    {
        /// <summary>
        /// The body is m_mapID followed by the m_x and m_y coordinates, written in that order.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_Transfer2NewPos;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Transfer2NewPos;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            // The map ID goes first as UInt32, so readers take four bytes of ID before the two
            // floats if Write_UInt32 writes the type's natural width.
            MessageSerializer.Write_UInt32(writer, this.m_mapID);
            MessageSerializer.Write_Single(writer, this.m_x);
            MessageSerializer.Write_Single(writer, this.m_y);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public uint m_mapID;
        public float m_x;
        public float m_y;

    }

    /// <summary>
    /// -场景内瞬移/飞鞋800120
    /// </summary>
    public class U2GS_Telesport : BaseMessage
    {
        /// <summary>
        /// Unlike U2GS_Transfer2NewPos, this body has no map ID, only the two float coordinates.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_Telesport;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Telesport;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_Single(writer, this.m_x);
            MessageSerializer.Write_Single(writer, this.m_y);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public float m_x;
        public float m_y;

    }


    /// <summary>
    /// The body is a single UInt16, so any copy map ID sent this way must fit in 0 to 65535.
    /// </summary>
    public class U2GS_EnterCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterCopyMap;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnterCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, this.m_copyMapID);

            return (int)(writer.BaseStream.Position - startposition);
        }
        

        public UInt16 m_copyMapID;
    }

    /// <summary>
    /// Has the same one-UInt16 layout as U2GS_EnterCopyMap, but the value written is m_type, not a
    /// map ID.
    /// </summary>
    public class U2GS_LeaveCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LeaveCopyMap;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LeaveCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, this.m_type);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public UInt16 m_type;
    }

    /// <summary>
    /// Reads one UInt16 copy map ID and nothing else. Any extra bytes after it are left in the
    /// stream for the caller.
    /// </summary>
    public class GS2U_InvateEnterCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InvateEnterCopyMap;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InvateEnterCopyMap _GS2U_InvateEnterCopyMap = new GS2U_InvateEnterCopyMap();
            _GS2U_InvateEnterCopyMap.Deserialize(s);
            return _GS2U_InvateEnterCopyMap;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InvateEnterCopyMap;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
    }


    /// <summary>
    /// The request and the reply share the same one-UInt16 body: U2GS_ResetCopyMap writes
    /// m_copyMapID and GS2U_ResetCopyMap reads it.
    /// </summary>
    public class U2GS_ResetCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetCopyMap;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResetCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, this.m_copyMapID);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public UInt16 m_copyMapID;
    }

    /// <summary>
    /// Reads back the same single UInt16 that U2GS_ResetCopyMap writes. Create follows the usual
    /// new, Deserialize, return sequence.
    /// </summary>
    public class GS2U_ResetCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResetCopyMap;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ResetCopyMap _GS2U_ResetCopyMap = new GS2U_ResetCopyMap();
			_GS2U_ResetCopyMap.Deserialize(s);
			return _GS2U_ResetCopyMap;
		}

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResetCopyMap;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
    }

    /// <summary>
    /// Element record of GS2U_CopyMapProcess's list. The layout is a UInt16 target ID, a byte
    /// target type, then two UInt16 counts.
    /// </summary>
    public class CopyObj : SerializeAble
    {
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, this.m_targetID);
            MessageSerializer.Write_Byte(writer, this.m_targetType);
            // m_curNumber and m_allNumber are plain UInt16 values. Nothing in this class ties the
            // current count to the total.
            MessageSerializer.Write_UInt16(writer, this.m_curNumber);
            MessageSerializer.Write_UInt16(writer, this.m_allNumber);

            return (int)(writer.BaseStream.Position - startposition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // The single byte sits between UInt16 fields, so the layout has no alignment padding;
            // each read just continues where the last one stopped.
            this.m_targetID = MessageSerializer.Read_UInt16(reader);
            this.m_targetType = MessageSerializer.Read_Byte(reader);
            this.m_curNumber = MessageSerializer.Read_UInt16(reader);
            this.m_allNumber = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_targetID;
        public byte m_targetType;
        public UInt16 m_curNumber;
        public UInt16 m_allNumber;
    }


    /// <summary>
    /// Progress message: two byte schedule values, followed by a list of CopyObj records.
    /// </summary>
    public class GS2U_CopyMapProcess : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcess;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapProcess _GS2U_CopyMapProcess = new GS2U_CopyMapProcess();
            _GS2U_CopyMapProcess.Deserialize(s);
            return _GS2U_CopyMapProcess;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcess;
        }

        /// <summary>
        /// The two single bytes come first and the CopyObj list comes last, so the list helper
        /// starts reading right after m_allSchedule. Both schedule values are bytes, so neither can
        /// exceed 255.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_curSchedule = MessageSerializer.Read_Byte(reader);
            this.m_allSchedule = MessageSerializer.Read_Byte(reader);
            this.m_scheduleList = MessageSerializer.ReadList_CopyObj(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public byte m_curSchedule;
        public byte m_allSchedule;
        public List<CopyObj> m_scheduleList;
    }

	/// <summary>
	/// Fixed-size body made of a UInt32 event ID, a Boolean and a UInt32 schedule ID.
	/// </summary>
	public class GS2U_SpecificEvent_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SpecificEvent_Sync;
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SpecificEvent_Sync _GS2U_SpecificEvent_Sync = new GS2U_SpecificEvent_Sync();
			_GS2U_SpecificEvent_Sync.Deserialize(s);
			return _GS2U_SpecificEvent_Sync;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SpecificEvent_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startposition = reader.BaseStream.Position;

			this.m_eventID = MessageSerializer.Read_UInt32(reader);
            // The Boolean sits between two UInt32 values. Its width is whatever
            // MessageSerializer.Read_Boolean consumes, and m_scheduleID is read from wherever that
            // leaves the stream.
            this.m_initOrSettle = MessageSerializer.Read_Boolean(reader);
            this.m_scheduleID = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - startposition);
		}

        public UInt32 m_eventID;
        public bool m_initOrSettle;
        public UInt32 m_scheduleID;

	}

    /// <summary>
    /// The body is two single bytes, m_curSchedule and m_type, followed by m_surplusSecond as a
    /// UInt64.
    /// </summary>
    public class GS2U_CopyMapProcessCurrentScheduleSurplusSecond : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleSurplusSecond;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapProcessCurrentScheduleSurplusSecond _GS2U_CopyMapProcessCurrentScheduleSurplusSecond = new GS2U_CopyMapProcessCurrentScheduleSurplusSecond();
            _GS2U_CopyMapProcessCurrentScheduleSurplusSecond.Deserialize(s);
            return _GS2U_CopyMapProcessCurrentScheduleSurplusSecond;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleSurplusSecond;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_curSchedule = MessageSerializer.Read_Byte(reader);
            this.m_type = MessageSerializer.Read_Byte(reader);
            // The remaining-time value is UInt64, which is wider than the other counters in this
            // file, and it is read last.
            this.m_surplusSecond = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public byte m_curSchedule;
        public byte m_type;
        public UInt64 m_surplusSecond;
    }

    /// <summary>
    /// Two single bytes: the schedule index, then m_status.
    /// </summary>
    public class GS2U_CopyMapProcessCurrentScheduleStatus : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleStatus;
        public static BaseMessage Create(BinaryReader s)
        {
            // Same factory pattern: new instance, Deserialize from s, return as BaseMessage.
            GS2U_CopyMapProcessCurrentScheduleStatus _GS2U_CopyMapProcessCurrentScheduleState = new GS2U_CopyMapProcessCurrentScheduleStatus();
            _GS2U_CopyMapProcessCurrentScheduleState.Deserialize(s);
            return _GS2U_CopyMapProcessCurrentScheduleState;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleStatus;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_curSchedule = MessageSerializer.Read_Byte(reader);
            this.m_status = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public byte m_curSchedule;
        public byte m_status;
    }

    /// <summary>
    /// 通知领取宠物蛋
    /// </summary>
    public class GS2U_SendGiftNotice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendGiftNotice;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendGiftNotice _GS2U_SendGiftNotice = new GS2U_SendGiftNotice();
            _GS2U_SendGiftNotice.Deserialize(s);
            return _GS2U_SendGiftNotice;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendGiftNotice;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // The whole body is a list of UInt64 IDs. m_ids is replaced by whatever list the
            // helper returns on each call.
            this.m_ids = MessageSerializer.ReadList_UInt64(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public List<UInt64> m_ids;
    }

    /// <summary>
    /// 怪物改变通知
    /// </summary>
    public class GS2U_monsterChange : BaseMessage
    {
        /// <summary>
        /// Carries one unsigned 32-bit number as its only field.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_monsterChange;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_monsterChange _GS2U_monsterChange = new GS2U_monsterChange();
            _GS2U_monsterChange.Deserialize(s);
            return _GS2U_monsterChange;
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_monsterChange;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // Read as UInt32, so m_number is never negative.
            this.m_number = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }
        public uint m_number;
    }

    public class U2GS_SelectTarget : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SelectTarget;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SelectTarget;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            // Writes only m_code as a UInt64. It has the same single-field layout as
            // U2GS_getFriendPos but is a different MessageType.
            MessageSerializer.Write_UInt64(writer, this.m_code);

            return (int)(writer.BaseStream.Position - startposition);
        }
        public UInt64 m_code;
    }
    
    public class GS2U_KickOutTip : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_KickOutTip;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_KickOutTip _GS2U_KickOutTip = new GS2U_KickOutTip();
            _GS2U_KickOutTip.Deserialize(s);
            return _GS2U_KickOutTip;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_KickOutTip;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // Read as a signed byte, so m_type ranges from -128 to 127, unlike the unsigned byte
            // fields elsewhere in this file.
            m_type = MessageSerializer.Read_SByte(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public sbyte m_type;
    }

    public class U2GS_ReconnectLoginRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReconnectLoginRequest;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReconnectLoginRequest;
        }

        /// <summary>
        /// Writes the account ID, role ID, key and protocol version in that order.
        /// U2GS_ChangeLineLoginRequest writes the same four fields with the same types and order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_accountID);

            MessageSerializer.Write_UInt64(writer, this.m_roleID);

            // The string comes after the two fixed-width IDs. Its length encoding is left to
            // Write_String, and m_protocolVer follows wherever the string ends.
            MessageSerializer.Write_String(writer, this.m_key);

            MessageSerializer.Write_Int32(writer, this.m_protocolVer);

            return (int)(writer.BaseStream.Position - startposition);
        }


        public UInt64 m_accountID;
        public UInt64 m_roleID;
        /// <summary>
        /// Starts as String.Empty, so Write_String receives a non-null value unless a caller
        /// assigns null.
        /// </summary>
        public string m_key = String.Empty;
        public System.Int32 m_protocolVer;

    }
    public class GS2U_ReconnectLoginRequestFail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReconnectLoginRequestFail;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReconnectLoginRequestFail _GS2U_ReconnectLoginRequestFail = new GS2U_ReconnectLoginRequestFail();
            _GS2U_ReconnectLoginRequestFail.Deserialize(s);
            return _GS2U_ReconnectLoginRequestFail;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReconnectLoginRequestFail;
        }


        /// <summary>
        /// The body is empty: nothing is read, the two positions are equal and the method returns
        /// 0. Create still yields a usable instance, since the message carries only its type.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;


            return (int)(reader.BaseStream.Position - startposition);
        }

    }

    /// <summary>
    /// 请求切线
    /// </summary>
    public class U2GS_ChangeLineRequest : BaseMessage
	{
		/// <summary>
		/// The body is one byte, m_type.
		/// </summary>
		public const MessageType ID = MessageType.MSG_U2GS_ChangeLineRequest;
		
				
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ChangeLineRequest;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startposition = writer.BaseStream.Position;
				
			// Only this byte is written, so m_type values above 255 cannot be expressed.
			MessageSerializer.Write_Byte(writer, this.m_type);
				
			return (int)(writer.BaseStream.Position - startposition);
		}
		public byte m_type;
			
	}
    /// <summary>
    /// 是否切线
    /// </summary>
    public class U2GS_ChangeLineRequestAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeLineRequestAck;


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeLineRequestAck;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            // The answer is written as a byte rather than a Boolean, so any value from 0 to 255
            // can be sent.
            MessageSerializer.Write_Byte(writer, this.m_yes);

            return (int)(writer.BaseStream.Position - startposition);
        }
        public byte m_yes;

    }
    /// <summary>
    /// 发送切线登陆
    /// </summary>
    public class U2GS_ChangeLineLoginRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeLineLoginRequest;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeLineLoginRequest;
        }

        /// <summary>
        /// The layout is identical to U2GS_ReconnectLoginRequest.Serialize. Only the MessageType
        /// tells the two apart.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_accountID);

            MessageSerializer.Write_UInt64(writer, this.m_roleID);

            MessageSerializer.Write_String(writer, this.m_key);

            MessageSerializer.Write_Int32(writer, this.m_protocolVer);


            return (int)(writer.BaseStream.Position - startposition);
        }


        public UInt64 m_accountID;
        public UInt64 m_roleID;
        /// <summary>
        /// Defaults to String.Empty for the same reason as the key in U2GS_ReconnectLoginRequest.
        /// </summary>
        public string m_key = String.Empty;
        public System.Int32 m_protocolVer;

    }

    /// <summary>
    /// 弹出msg_box提示
    /// </summary>
    public class GS2U_MsgBoxTips : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MsgBoxTips;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MsgBoxTips _GS2U_MsgBoxTips = new GS2U_MsgBoxTips();
            _GS2U_MsgBoxTips.Deserialize(s);
            return _GS2U_MsgBoxTips;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MsgBoxTips;
        }


        /// <summary>
        /// m_code is read before m_msg, even though the fields are declared the other way round.
        /// The read order is what has to match the sender.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            m_code = MessageSerializer.Read_Int32(reader);
            m_msg = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        /// <summary>
        /// Starts as String.Empty, then Deserialize replaces it with whatever Read_String returns.
        /// </summary>
        public string m_msg = String.Empty;
        public Int32 m_code;
    }
    /// <summary>
    /// 副本通关奖励物品
    /// </summary>
    public class CopyMapDropItem : SerializeAble
    {
        /// <summary>
        /// The layout is a UInt64 UID, a UInt16 item ID, a UInt16 count, a byte quality and a
        /// Boolean bind flag. Deserialize reads the same five fields in the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_itemUID);
            MessageSerializer.Write_UInt16(writer, this.m_itemID);
            // m_number is a UInt16, so one entry can report at most 65535 of an item.
            MessageSerializer.Write_UInt16(writer, this.m_number);
            MessageSerializer.Write_Byte(writer, this.m_quality);
            MessageSerializer.Write_Boolean(writer, this.m_isBind);

            return (int)(writer.BaseStream.Position - startposition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // This record appears inside GS2U_CopyMapResult, GS2U_MaterialCopyMapResult and
            // GS2U_RequestAutoDealAck. Changing its layout changes all three message bodies.
            this.m_itemUID = MessageSerializer.Read_UInt64(reader);
            this.m_itemID = MessageSerializer.Read_UInt16(reader);
            this.m_number = MessageSerializer.Read_UInt16(reader);
            this.m_quality = MessageSerializer.Read_Byte(reader);
			this.m_isBind = MessageSerializer.Read_Boolean(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt64 m_itemUID;
        public UInt16 m_itemID;
        public UInt16 m_number;
        public byte m_quality;
		public bool m_isBind;
    }
    /// <summary>
    /// 副本通关返回结果
    /// </summary>
    public class GS2U_CopyMapResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapResult;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapResult _GS2U_CopyMapResult = new GS2U_CopyMapResult();
            _GS2U_CopyMapResult.Deserialize(s);
            return _GS2U_CopyMapResult;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapResult;
        }


        /// <summary>
        /// The fixed fields are read first and the variable-length m_dropItems list last. Anything
        /// appended to this message must therefore come after the list on the wire.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);
            this.m_second = MessageSerializer.Read_UInt16(reader);
            this.m_goldReward = MessageSerializer.Read_UInt32(reader);
            this.m_expReward = MessageSerializer.Read_UInt32(reader);
            // m_isAssist is only read here. It does not decide whether the drop list that follows
            // is present.
            this.m_isAssist = MessageSerializer.Read_Boolean(reader);
            this.m_dropItems = MessageSerializer.ReadList_CopyMapDropItem(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
        public UInt16 m_second;
        public UInt32 m_goldReward;
        public UInt32 m_expReward;
        public bool m_isAssist;

        public List<CopyMapDropItem> m_dropItems;
    }
    /// <summary>
    /// 材料副本通关返回结果
    /// </summary>
    public class GS2U_MaterialCopyMapResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MaterialCopyMapResult;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MaterialCopyMapResult _GS2U_MaterialCopyMapResult = new GS2U_MaterialCopyMapResult();
            _GS2U_MaterialCopyMapResult.Deserialize(s);
            return _GS2U_MaterialCopyMapResult;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MaterialCopyMapResult;
        }


        /// <summary>
        /// Shares GS2U_CopyMapResult's leading m_copyMapID, but then reads m_score and m_state
        /// where that message reads m_second, and adds the two chapter counts before m_isAssist.
        /// The two layouts are not interchangeable.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);
            this.m_score = MessageSerializer.Read_UInt16(reader);
            this.m_state = MessageSerializer.Read_UInt16(reader);
            this.m_goldReward = MessageSerializer.Read_UInt32(reader);
            this.m_expReward = MessageSerializer.Read_UInt32(reader);
            this.m_maxChapter = MessageSerializer.Read_UInt16(reader);
            this.m_finishChapter = MessageSerializer.Read_UInt16(reader);
            this.m_isAssist = MessageSerializer.Read_Boolean(reader);
            this.m_dropItems = MessageSerializer.ReadList_CopyMapDropItem(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
        public UInt16 m_score;
        public UInt16 m_state;
        public UInt32 m_goldReward;
        public UInt32 m_expReward;
        public UInt16 m_maxChapter;
        public UInt16 m_finishChapter;
        public bool m_isAssist;

        public List<CopyMapDropItem> m_dropItems;
    }
    // 金币副本结果
    public class GS2U_MoneyDungeonCopyMapResult : BaseMessage
    {
        /// <summary>
        /// Result message whose body ends in two independent lists instead of a CopyMapDropItem
        /// list.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_MoneyDungeonCopyMapResult;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MoneyDungeonCopyMapResult _GS2U_MoneyDungeonCopyMapResult = new GS2U_MoneyDungeonCopyMapResult();
            _GS2U_MoneyDungeonCopyMapResult.Deserialize(s);
            return _GS2U_MoneyDungeonCopyMapResult;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MoneyDungeonCopyMapResult;
        }


        /// <summary>
        /// Four UInt16 values come first, then two lists read one after the other.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);
            this.m_score = MessageSerializer.Read_UInt16(reader);
            this.m_maxChapter = MessageSerializer.Read_UInt16(reader);
            this.m_finishChapter = MessageSerializer.Read_UInt16(reader);
            // m_listMonsterID and m_listMonsterCountKill are read as two separate lists, each with
            // its own length. Nothing in this method pairs them, so code that matches IDs to kill
            // counts by index has to cope with unequal lengths.
            this.m_listMonsterID = MessageSerializer.ReadList_UInt16(reader);
            // Kill counts are read as bytes, so each one is between 0 and 255.
            this.m_listMonsterCountKill = MessageSerializer.ReadList_Byte(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
        public UInt16 m_score;
        public UInt16 m_maxChapter;
        public UInt16 m_finishChapter;
        public List<UInt16>  m_listMonsterID;
        public List<byte> m_listMonsterCountKill;
    }

    /// <summary>
    /// 副本失败
    /// </summary>
    public class GS2U_CopymapFailed : BaseMessage
    {
        /// <summary>
        /// Body is only the UInt16 copy map ID.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_CopymapFailed;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopymapFailed _GS2U_CopymapFailed = new GS2U_CopymapFailed();
            _GS2U_CopymapFailed.Deserialize(s);
            return _GS2U_CopymapFailed;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopymapFailed;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public UInt16 m_copyMapID;
    }
    /// <summary>
    /// 副本的金币、经验物品奖励信息
    /// </summary>
    public class CoinData : SerializeAble
    {
        /// <summary>
        /// Pairs a byte type code with a UInt32 value. It is the element type of
        /// GS2U_RequestAutoDealAck.m_coinReward.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, this.m_coinType);
            MessageSerializer.Write_UInt32(writer, this.m_value);

            return (int)(writer.BaseStream.Position - startposition);
        }

        /// <summary>
        /// Reads exactly the two fields Serialize writes, in the same order.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            this.m_coinType = MessageSerializer.Read_Byte(reader);
            this.m_value = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public byte m_coinType;
        public UInt32 m_value;
    }
    public class GS2U_RequestAutoDealAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestAutoDealAck;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestAutoDealAck _GS2U_RequestAutoDealAck = new GS2U_RequestAutoDealAck();
            _GS2U_RequestAutoDealAck.Deserialize(s);
            return _GS2U_RequestAutoDealAck;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestAutoDealAck;
        }

        /// <summary>
        /// A list sits in the middle and another at the end: m_coinReward, then m_expReward as a
        /// UInt64, then m_dropItems. The copy map result messages read experience as a UInt32
        /// instead.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;

            // m_isSuccess is read first but does not change what follows: all five fields are read
            // whether it is true or false.
            this.m_isSuccess = MessageSerializer.Read_Boolean(reader);
            this.m_copyMapID = MessageSerializer.Read_UInt16(reader);
            this.m_coinReward = MessageSerializer.ReadList_CoinData(reader);
            // A UInt64 sits between the two lists, so it is read from wherever ReadList_CoinData
            // stops.
            this.m_expReward = MessageSerializer.Read_UInt64(reader);
            this.m_dropItems = MessageSerializer.ReadList_CopyMapDropItem(reader);

            return (int)(reader.BaseStream.Position - startposition);
        }

        public Boolean m_isSuccess ;
        public UInt16 m_copyMapID ;
        public List<CoinData> m_coinReward ;
        public UInt64 m_expReward ;
        public List<CopyMapDropItem> m_dropItems ;
    }

    /// <summary>
    /// −情侣回送
    /// </summary>
    public class U2GS_PlayerCoupleBack : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_PlayerCoupleBack;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_PlayerCoupleBack;
        }
        /// <summary>
        /// Writes m_cbType as a UInt32, then m_cbContent as a string. The content field starts as
        /// String.Empty.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_cbType);
            MessageSerializer.Write_String(writer, this.m_cbContent);
            return (int)(writer.BaseStream.Position - startposition);
        }

        public uint m_cbType;
        public string m_cbContent = String.Empty;

    }

    /// <summary>
    /// −基于时间表更新的游戏内公告.客户端请求消息
    /// </summary>
    public class U2GS_XmlNoticeRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_XmlNoticeRequest;
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_XmlNoticeRequest;
        }
        /// <summary>
        /// Writes m_type as one byte, then the m_sign string.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startposition = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_type);
            MessageSerializer.Write_String(writer, this.m_sign);
            return (int)(writer.BaseStream.Position - startposition);
        }

        public byte m_type;
        /// <summary>
        /// Defaults to String.Empty, so the request is written with an empty string unless a caller
        /// sets it.
        /// </summary>
        public string m_sign = String.Empty;

    }

    /// <summary>
    /// −基于时间表更新的游戏内公告.GS响应消息
    /// </summary>
    public class GS2U_XmlNoticeResponse : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_XmlNoticeResponse;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_XmlNoticeResponse _GS2U_XmlNoticeResponse = new GS2U_XmlNoticeResponse();
            _GS2U_XmlNoticeResponse.Deserialize(s);
            return _GS2U_XmlNoticeResponse;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_XmlNoticeResponse;
        }
        /// <summary>
        /// Reads m_type and m_ret as bytes, then m_content and m_sign as strings. The reply carries
        /// the request's two fields plus m_ret and m_content, with m_ret read second.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startposition = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_ret = MessageSerializer.Read_Byte(reader);
            m_content = MessageSerializer.Read_String(reader);
            m_sign = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - startposition);
        }

        public byte m_type;
        public byte m_ret;
        /// <summary>
        /// Both strings start as String.Empty and are replaced by Deserialize.
        /// </summary>
        public string m_content = String.Empty;
        public string m_sign = String.Empty;

        /// <summary>
        /// What a notice is (m_type), as the notice request asks for it: 1 the update notes, 2 the
        /// activities.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Casting m_type to Type gives UPDATE for 1 and ACTIVE for 2. Any other byte gives an
            /// unnamed Type value, not an error.
            /// </summary>
            UPDATE = 1,
            ACTIVE = 2,
        }

        /// <summary>
        /// Kinds of an activity notice's rewards (the key of its reward lists); the notices carry
        /// items only.
        /// </summary>
        public enum NoticeType
        {
            /// <summary>
            /// ITEM has the implicit value 0.
            /// </summary>
            ITEM,
        }

    }
}
