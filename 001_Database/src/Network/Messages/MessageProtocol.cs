/*
 * Declares binary wire messages and the record types nested in them, all converted through
 * MessageSerializer helpers. Classes whose names start with U2GS override only Serialize and write
 * their fields in declaration order. Classes starting with GS2U override only Deserialize and
 * offer a static Create that builds an instance and fills it from a BinaryReader. The
 * SerializeAble records both write and read, and several appear as list elements or nested values
 * inside the messages. Every Serialize and Deserialize returns a byte count: the stream Position
 * after the last field minus the Position taken before the first, so the stream must report its
 * Position. The order of calls in each method is the layout on the wire, so a type's reading and
 * writing code must list fields in the same sequence.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Read-only message: one SuppHistory2 value followed by a NameTable2 list, both obtained from
	/// MessageSerializer readers.
	/// </summary>
	public class GS2U_Guild_SupplicateGive_Ack : BaseMessage
	{  
		/// <summary>
		/// Holds the same value GetId returns. The constant can be used without an instance, while
		/// GetId answers through a BaseMessage reference, so changing one without the other makes
		/// them disagree.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_Guild_SupplicateGive_Ack;  

		public SuppHistory2 m_history; 
		public List<NameTable2> m_nameTables; 


		/// <summary>
		/// Builds an empty instance, fills it from the reader's current position and returns it as
		/// a BaseMessage. The byte count from Deserialize is discarded, and the reader is left just
		/// past this message's last field.
		/// </summary>
		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_Guild_SupplicateGive_Ack msg = new GS2U_Guild_SupplicateGive_Ack();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_Guild_SupplicateGive_Ack;
		}

		/// <summary>
		/// Returns the bytes consumed by this message. For example, if Position moves from 100 to
		/// 140, the result is 40.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			// Sampled before any read so that the subtraction at the end covers every field,
			// including variable-length lists.
			long oldpos = reader.BaseStream.Position;
			// The single history value comes first on the wire and the name table list second, so
			// these two reads cannot be swapped.
			m_history = MessageSerializer.Read_SuppHistory2( reader );
			m_nameTables = MessageSerializer.ReadList_NameTable2( reader );
			// Narrows the long difference to int.
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message carrying a byte followed by an unsigned 64-bit role ID.
	/// </summary>
	public class GS2U_Guild_SupplicateGiveF_Ack : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_Guild_SupplicateGiveF_Ack;  

		public byte m_type; 
		public UInt64 m_tarRoleID; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_Guild_SupplicateGiveF_Ack msg = new GS2U_Guild_SupplicateGiveF_Ack();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_Guild_SupplicateGiveF_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// The byte is read before the role ID; the values m_type can take are not defined
			// here.
			m_type = MessageSerializer.Read_Byte( reader );
			m_tarRoleID = MessageSerializer.Read_UInt64( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Same trailing NameTable2 list as GS2U_Guild_SupplicateGive_Ack, but with a list of
	/// SuppHistory2 values in place of a single one.
	/// </summary>
	public class GS2U_Guild_SupplicateGive_Sync : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_Guild_SupplicateGive_Sync;  

		public List<SuppHistory2> m_listHistory; 
		public List<NameTable2> m_nameTables; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_Guild_SupplicateGive_Sync msg = new GS2U_Guild_SupplicateGive_Sync();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_Guild_SupplicateGive_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// Reading the history list first leaves the reader at the start of the name table list
			// read next.
			m_listHistory = MessageSerializer.ReadList_SuppHistory2( reader );
			m_nameTables = MessageSerializer.ReadList_NameTable2( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Has no fields, so its only information is the type reported by GetId.
	/// </summary>
	public class U2GS_RequestGuildBossInfo : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildBossInfo;  



		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_RequestGuildBossInfo;
		}

		/// <summary>
		/// Both Position reads see the same value because nothing is written between them, so this
		/// always returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Record pairing a name with an unsigned 64-bit hurt value. GS2U_RequestGuildBossInfo_Sync and
	/// GS2U_GuildBossRank read it as list elements through ReadList_GuildHurtList.
	/// </summary>
	public class GuildHurtList:SerializeAble
	{  
		/// <summary>
		/// Starts as string.Empty, so a newly constructed record hands Write_String a non-null name
		/// unless a caller assigns null.
		/// </summary>
		public string m_name = string.Empty; 
		public UInt64 m_hurt; 


		/// <summary>
		/// Writes the name and then the hurt value, matching the order Deserialize reads them; the
		/// result is the number of bytes appended.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			// The surrounding braces only open a plain block and do not change what is written.
			MessageSerializer.Write_String( writer, m_name );
			}

			{
			MessageSerializer.Write_UInt64( writer, m_hurt );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		/// <summary>
		/// Replaces the string.Empty default of m_name with whatever string is read.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_name = MessageSerializer.Read_String( reader );
			}

			{
				m_hurt = MessageSerializer.Read_UInt64( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Record pairing a guild name with an unsigned 64-bit time value.
	/// GS2U_RequestGuildBossInfo_Sync and GS2U_MyGuildKillBossRank read it as list elements through
	/// ReadList_GuildFastrecord.
	/// </summary>
	public class GuildFastrecord:SerializeAble
	{  
		public string m_guildname = string.Empty; 
		public UInt64 m_useTime; 


		/// <summary>
		/// Writes the guild name before m_useTime. Deserialize expects the same sequence, so the
		/// two methods must change together.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			MessageSerializer.Write_String( writer, m_guildname );
			}

			{
			MessageSerializer.Write_UInt64( writer, m_useTime );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_guildname = MessageSerializer.Read_String( reader );
			}

			{
				m_useTime = MessageSerializer.Read_UInt64( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message made of three single-byte level values followed by a GuildHurtList list
	/// and a GuildFastrecord list.
	/// </summary>
	public class GS2U_RequestGuildBossInfo_Sync : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_RequestGuildBossInfo_Sync;  

		/// <summary>
		/// The three byte fields each hold 0 to 255 and are read consecutively in declaration
		/// order.
		/// </summary>
		public byte m_guildBosslevel; 
		public byte m_hurtBosslevel; 
		public byte m_curGuilBosslevel; 
		public List<GuildHurtList> m_listHurtList; 
		public List<GuildFastrecord> m_listFastrecord; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_RequestGuildBossInfo_Sync msg = new GS2U_RequestGuildBossInfo_Sync();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_RequestGuildBossInfo_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// The three bytes sit back to back in this order; swapping two reads would silently
			// assign values to the wrong fields, because nothing on the wire distinguishes them.
			m_guildBosslevel = MessageSerializer.Read_Byte( reader );
			m_hurtBosslevel = MessageSerializer.Read_Byte( reader );
			m_curGuilBosslevel = MessageSerializer.Read_Byte( reader );
			// The hurt list must be read before the fast-record list, because the second list
			// starts where the first one ends.
			m_listHurtList = MessageSerializer.ReadList_GuildHurtList( reader );
			m_listFastrecord = MessageSerializer.ReadList_GuildFastrecord( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with an unsigned 16-bit rank followed by an unsigned 64-bit hurt value.
	/// </summary>
	public class GS2U_MyGuildBossRank : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_MyGuildBossRank;  

		public UInt16 m_rank; 
		public UInt64 m_myhurt; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_MyGuildBossRank msg = new GS2U_MyGuildBossRank();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_MyGuildBossRank;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// Because m_rank is UInt16, it can only carry ranks from 0 to 65535.
			m_rank = MessageSerializer.Read_UInt16( reader );
			m_myhurt = MessageSerializer.Read_UInt64( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request whose only content is a single byte, so m_rquestBosslevel is limited to 0
	/// to 255.
	/// </summary>
	public class U2GS_RequestEnterGuildBoss : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_RequestEnterGuildBoss;  

		public byte m_rquestBosslevel; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_RequestEnterGuildBoss;
		}

		/// <summary>
		/// Writes exactly one field, so the returned count is whatever Write_Byte appends.
		/// </summary>
		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte( writer, m_rquestBosslevel );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Has no fields; Serialize writes nothing and returns 0.
	/// </summary>
	public class U2GS_RequestGuildRank : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildRank;  



		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_RequestGuildRank;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a single-byte m_buffLevel followed by a GuildHurtList list read in
	/// the same way as in GS2U_RequestGuildBossInfo_Sync.
	/// </summary>
	public class GS2U_GuildBossRank : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildBossRank;  

		public byte m_buffLevel; 
		public List<GuildHurtList> m_listHurtList; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildBossRank msg = new GS2U_GuildBossRank();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildBossRank;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			m_buffLevel = MessageSerializer.Read_Byte( reader );
			m_listHurtList = MessageSerializer.ReadList_GuildHurtList( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a boolean, a level byte and two more booleans, in that order.
	/// </summary>
	public class GS2U_GuildBossResoult : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildBossResoult;  

		public bool m_isChallengeSucceeds; 
		public byte m_guildBosslevel; 
		public bool m_isMyFirstKill; 
		public bool m_isMyKill; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildBossResoult msg = new GS2U_GuildBossResoult();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildBossResoult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// The first boolean and the last two are separated by the level byte, so this read
			// order is fixed by the wire layout.
			m_isChallengeSucceeds = MessageSerializer.Read_Boolean( reader );
			m_guildBosslevel = MessageSerializer.Read_Byte( reader );
			m_isMyFirstKill = MessageSerializer.Read_Boolean( reader );
			m_isMyKill = MessageSerializer.Read_Boolean( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request carrying one unsigned 32-bit m_buffID, written with Write_UInt32.
	/// </summary>
	public class U2GS_GuildBossBuyBuff : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_GuildBossBuyBuff;  

		public uint m_buffID; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_GuildBossBuyBuff;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32( writer, m_buffID );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request carrying one unsigned 32-bit m_guildLevel.
	/// </summary>
	public class U2GS_MyGuildKllBossRank : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_MyGuildKllBossRank;  

		public uint m_guildLevel; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_MyGuildKllBossRank;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32( writer, m_guildLevel );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with two unsigned 16-bit values followed by a GuildFastrecord list.
	/// </summary>
	public class GS2U_MyGuildKillBossRank : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_MyGuildKillBossRank;  

		public UInt16 m_rank; 
		/// <summary>
		/// As a UInt16, this time value is limited to 0 to 65535.
		/// </summary>
		public UInt16 m_ustime; 
		public List<GuildFastrecord> m_listTopTenGuildList; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_MyGuildKillBossRank msg = new GS2U_MyGuildKillBossRank();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_MyGuildKillBossRank;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			m_rank = MessageSerializer.Read_UInt16( reader );
			m_ustime = MessageSerializer.Read_UInt16( reader );
			// The list is read with the same helper used by GS2U_RequestGuildBossInfo_Sync, so
			// both messages share one element layout.
			m_listTopTenGuildList = MessageSerializer.ReadList_GuildFastrecord( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Fifteen-field record read as list elements by GS2U_GuildLoopTask_MyGet_Sync,
	/// GS2U_GuildLoopTask_OpenUI_Ack and GS2U_GuildLoopTask_Give_Ack. Its Serialize and Deserialize
	/// walk the fields in identical order.
	/// </summary>
	public class GuildLoopTask_Get:SerializeAble
	{  
		public UInt64 m_roleID; 
		public UInt64 m_roleCode; 
		/// <summary>
		/// Defaults to string.Empty, so Write_String receives a non-null name from a freshly built
		/// record.
		/// </summary>
		public string m_roleName = string.Empty; 
		public byte m_roleGuildLevel; 
		public uint m_career; 
		/// <summary>
		/// m_race and m_sex are signed bytes and go through the SByte helpers, so they hold -128 to
		/// 127 rather than 0 to 255.
		/// </summary>
		public sbyte m_race; 
		public sbyte m_sex; 
		public int m_head; 
		public int m_level; 
		public UInt16 m_taskID; 
		public UInt16 m_itemID; 
		public UInt16 m_itemM; 
		public UInt16 m_itemN; 
		public bool m_isGive; 
		public uint m_timeWantGet; 


		/// <summary>
		/// Writes the role identifiers, the name and the guild level, then career, race, sex, head
		/// and level, then the task and item numbers, then the give flag and the time. Adding a
		/// field means inserting it at the same position here and in Deserialize.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			MessageSerializer.Write_UInt64( writer, m_roleID );
			}

			{
			MessageSerializer.Write_UInt64( writer, m_roleCode );
			}

			{
			MessageSerializer.Write_String( writer, m_roleName );
			}

			{
			MessageSerializer.Write_Byte( writer, m_roleGuildLevel );
			}

			{
			MessageSerializer.Write_UInt32( writer, m_career );
			}

			{
			MessageSerializer.Write_SByte( writer, m_race );
			}

			{
				// Same block as the others; only the indentation differs.
				MessageSerializer.Write_SByte( writer, m_sex );
			}

			{
			MessageSerializer.Write_Int32( writer, m_head );
			}

			{
			MessageSerializer.Write_Int32( writer, m_level );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_taskID );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_itemID );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_itemM );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_itemN );
			}

			{
			MessageSerializer.Write_Boolean( writer, m_isGive );
			}

			{
			MessageSerializer.Write_UInt32( writer, m_timeWantGet );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		/// <summary>
		/// Mirrors Serialize field for field; if it reads a field of the wrong width, every later
		/// field in this record and any following list element is misaligned.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_roleID = MessageSerializer.Read_UInt64( reader );
			}

			{
				m_roleCode = MessageSerializer.Read_UInt64( reader );
			}

			{
				m_roleName = MessageSerializer.Read_String( reader );
			}

			{
				m_roleGuildLevel = MessageSerializer.Read_Byte( reader );
			}

			{
				m_career = MessageSerializer.Read_UInt32( reader );
			}

			{
				m_race = MessageSerializer.Read_SByte( reader );
			}

			{
				m_sex = MessageSerializer.Read_SByte( reader );
			}

			{
				m_head = MessageSerializer.Read_Int32( reader );
			}

			{
				m_level = MessageSerializer.Read_Int32( reader );
			}

			{
				m_taskID = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemID = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemM = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemN = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_isGive = MessageSerializer.Read_Boolean( reader );
			}

			{
				m_timeWantGet = MessageSerializer.Read_UInt32( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a state byte followed by a list of GuildLoopTask_Get records.
	/// </summary>
	public class GS2U_GuildLoopTask_MyGet_Sync : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildLoopTask_MyGet_Sync;  

		public byte m_state; 
		public List<GuildLoopTask_Get> m_myGet; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildLoopTask_MyGet_Sync msg = new GS2U_GuildLoopTask_MyGet_Sync();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildLoopTask_MyGet_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			m_state = MessageSerializer.Read_Byte( reader );
			// The list follows the state byte, so it must be read after it.
			m_myGet = MessageSerializer.ReadList_GuildLoopTask_Get( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request carrying a single unsigned 16-bit task ID.
	/// </summary>
	public class U2GS_GuildLoopTask_WantGet_Request : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_GuildLoopTask_WantGet_Request;  

		public UInt16 m_taskID; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_GuildLoopTask_WantGet_Request;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16( writer, m_taskID );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Has no fields; its Serialize always returns 0.
	/// </summary>
	public class U2GS_GuildLoopTask_OpenUI_Request : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_GuildLoopTask_OpenUI_Request;  



		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_GuildLoopTask_OpenUI_Request;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message consisting only of a GuildLoopTask_Get list, with the same element layout
	/// as in the other loop-task messages.
	/// </summary>
	public class GS2U_GuildLoopTask_OpenUI_Ack : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildLoopTask_OpenUI_Ack;  

		public List<GuildLoopTask_Get> m_listData; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildLoopTask_OpenUI_Ack msg = new GS2U_GuildLoopTask_OpenUI_Ack();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildLoopTask_OpenUI_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			m_listData = MessageSerializer.ReadList_GuildLoopTask_Get( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request writing an unsigned 64-bit role ID and then an unsigned 16-bit item ID.
	/// </summary>
	public class U2GS_GuildLoopTask_Give_Request : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_GuildLoopTask_Give_Request;  

		public UInt64 m_roleID; 
		public UInt16 m_itemID; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_GuildLoopTask_Give_Request;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			// The role ID is written before the item ID; any reader of this message must take the
			// 64-bit value first.
			MessageSerializer.Write_UInt64( writer, m_roleID );
			MessageSerializer.Write_UInt16( writer, m_itemID );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a type byte, a 64-bit role ID, a 16-bit task ID and a trailing
	/// GuildLoopTask_Get list.
	/// </summary>
	public class GS2U_GuildLoopTask_Give_Ack : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildLoopTask_Give_Ack;  

		public byte m_type; 
		public UInt64 m_roleID; 
		public UInt16 m_taskID; 
		public List<GuildLoopTask_Get> m_listData; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildLoopTask_Give_Ack msg = new GS2U_GuildLoopTask_Give_Ack();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildLoopTask_Give_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// The three scalar fields come before the list, so the list read starts right after
			// the 16-bit task ID.
			m_type = MessageSerializer.Read_Byte( reader );
			m_roleID = MessageSerializer.Read_UInt64( reader );
			m_taskID = MessageSerializer.Read_UInt16( reader );
			m_listData = MessageSerializer.ReadList_GuildLoopTask_Get( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Has no fields; its Serialize always returns 0.
	/// </summary>
	public class U2GS_GuildLoopTask_History_Request : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_GuildLoopTask_History_Request;  



		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_GuildLoopTask_History_Request;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Seven-field record: an unsigned 32-bit time, two 64-bit role IDs and four 16-bit task and
	/// item values. GuildLoopTaskGiveHistory2 embeds it.
	/// </summary>
	public class GuildLoopTaskGiveHistory:SerializeAble
	{  
		public uint m_time; 
		public UInt64 m_roleID; 
		public UInt64 m_tarRoleID; 
		public UInt16 m_taskID; 
		public UInt16 m_itemID; 
		public UInt16 m_itemM; 
		public UInt16 m_itemN; 


		/// <summary>
		/// Writes time, role ID, target role ID, task ID, item ID, m_itemM and m_itemN, in that
		/// order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			MessageSerializer.Write_UInt32( writer, m_time );
			}

			{
			MessageSerializer.Write_UInt64( writer, m_roleID );
			}

			{
			MessageSerializer.Write_UInt64( writer, m_tarRoleID );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_taskID );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_itemID );
			}

			{
			MessageSerializer.Write_UInt16( writer, m_itemM );
			}

			{
				MessageSerializer.Write_UInt16( writer, m_itemN );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		/// <summary>
		/// Reads in the same sequence as Serialize, so the two methods stay paired.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_time = MessageSerializer.Read_UInt32( reader );
			}

			{
				m_roleID = MessageSerializer.Read_UInt64( reader );
			}

			{
				m_tarRoleID = MessageSerializer.Read_UInt64( reader );
			}

			{
				m_taskID = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemID = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemM = MessageSerializer.Read_UInt16( reader );
			}

			{
				m_itemN = MessageSerializer.Read_UInt16( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Record of five scalar fields followed by one nested GuildLoopTaskGiveHistory value. Because
	/// Position is measured around the whole method, the returned byte count includes the nested
	/// record's bytes.
	/// </summary>
	public class GuildLoopTaskGiveHistory2:SerializeAble
	{  
		public uint m_career; 
		public sbyte m_race; 
		public sbyte m_sex; 
		public int m_head; 
		public int m_level; 
		public GuildLoopTaskGiveHistory m_history; 


		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			MessageSerializer.Write_UInt32( writer, m_career );
			}

			{
			MessageSerializer.Write_SByte( writer, m_race );
			}

			{
			MessageSerializer.Write_SByte( writer, m_sex );
			}

			{
			MessageSerializer.Write_Int32( writer, m_head );
			}

			{
			MessageSerializer.Write_Int32( writer, m_level );
			}

			{
				// The nested history is written last, after the five scalar fields.
				MessageSerializer.Write_GuildLoopTaskGiveHistory( writer, m_history );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_career = MessageSerializer.Read_UInt32( reader );
			}

			{
				m_race = MessageSerializer.Read_SByte( reader );
			}

			{
				m_sex = MessageSerializer.Read_SByte( reader );
			}

			{
				m_head = MessageSerializer.Read_Int32( reader );
			}

			{
				m_level = MessageSerializer.Read_Int32( reader );
			}

			{
				// Reads the nested record last, matching Serialize, so the reader ends after its
				// final field.
				m_history = MessageSerializer.Read_GuildLoopTaskGiveHistory( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a GuildLoopTaskGiveHistory2 list followed by the same NameTable2 list
	/// found in the SupplicateGive messages.
	/// </summary>
	public class GS2U_GuildLoopTask_History_Ack : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_GuildLoopTask_History_Ack;  

		public List<GuildLoopTaskGiveHistory2> m_listHistory; 
		public List<NameTable2> m_nameTables; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_GuildLoopTask_History_Ack msg = new GS2U_GuildLoopTask_History_Ack();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_GuildLoopTask_History_Ack;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// The history list is read first, so the name table read starts where the last history
			// element ends.
			m_listHistory = MessageSerializer.ReadList_GuildLoopTaskGiveHistory2( reader );
			m_nameTables = MessageSerializer.ReadList_NameTable2( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with a type byte, an unsigned 32-bit m_remainSec, two OccupyGuildInfo
	/// values and a GuildBattlePlayerInfo list.
	/// </summary>
	public class GS2U_OccupyOwnerChange : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_OccupyOwnerChange;  

		public byte m_type; 
		public uint m_remainSec; 
		public OccupyGuildInfo m_owner; 
		public OccupyGuildInfo m_target; 
		public List<GuildBattlePlayerInfo> m_playerInfos; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_OccupyOwnerChange msg = new GS2U_OccupyOwnerChange();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_OccupyOwnerChange;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte( reader );
			m_remainSec = MessageSerializer.Read_UInt32( reader );
			// m_owner and m_target use the same reader, so only their order tells them apart: the
			// first value read becomes m_owner.
			m_owner = MessageSerializer.Read_OccupyGuildInfo( reader );
			m_target = MessageSerializer.Read_OccupyGuildInfo( reader );
			m_playerInfos = MessageSerializer.ReadList_GuildBattlePlayerInfo( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request writing an unsigned 32-bit area ID and then a home name.
	/// </summary>
	public class U2GS_CreateHome : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_CreateHome;  

		public uint m_adminAreaID; 
		/// <summary>
		/// Defaults to string.Empty, so Serialize passes a non-null string to Write_String unless
		/// the caller assigns null.
		/// </summary>
		public string m_homeName = string.Empty; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_CreateHome;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32( writer, m_adminAreaID );
			MessageSerializer.Write_String( writer, m_homeName );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request writing a 64-bit role ID and then a single-byte m_flag.
	/// </summary>
	public class U2GS_EnterHome : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_EnterHome;  

		public UInt64 m_roleID; 
		public byte m_flag; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_EnterHome;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_roleID );
			MessageSerializer.Write_Byte( writer, m_flag );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Outgoing request writing a 64-bit role ID and then a boolean, in that order.
	/// </summary>
	public class U2GS_RequestHomeInfo : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_U2GS_RequestHomeInfo;  

		public UInt64 m_roleID; 
		public bool m_isShowErrCode; 


		public override MessageType GetId()		
		{
			return MessageType.MSG_U2GS_RequestHomeInfo;
		}

		public override int Serialize(BinaryWriter writer)		
		{
			long oldpos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_roleID );
			MessageSerializer.Write_Boolean( writer, m_isShowErrCode );
			return (int)(writer.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Record made of a 64-bit home ID and two unsigned 32-bit area values. It supports both
	/// directions and, unlike the other records, is not used by any message in this namespace.
	/// </summary>
	public class HomeArea:SerializeAble
	{  
		public UInt64 m_homeID; 
		public uint m_areaID; 
		public uint m_areaLvl; 


		/// <summary>
		/// Writes m_homeID, m_areaID and m_areaLvl in that order, matching Deserialize.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{

			long oldpos = writer.BaseStream.Position;

			{
			MessageSerializer.Write_UInt64( writer, m_homeID );
			}

			{
			MessageSerializer.Write_UInt32( writer, m_areaID );
			}

			{
				MessageSerializer.Write_UInt32( writer, m_areaLvl );
			}

			return (int)(writer.BaseStream.Position - oldpos);
		}

		public override int Deserialize(BinaryReader reader)
		{
		long oldpos = reader.BaseStream.Position;

			{
				m_homeID = MessageSerializer.Read_UInt64( reader );
			}

			{
				m_areaID = MessageSerializer.Read_UInt32( reader );
			}

			{
				m_areaLvl = MessageSerializer.Read_UInt32( reader );
			}

			return (int)(reader.BaseStream.Position - oldpos);
		}

	}

	/// <summary>
	/// Read-only message with two 64-bit IDs followed by an unsigned 16-bit map ID.
	/// </summary>
	public class GS2U_EnterHome : BaseMessage
	{  
		public const MessageType ID = MessageType.MSG_GS2U_EnterHome;  

		public UInt64 m_homeID; 
		public UInt64 m_ownerID; 
		public UInt16 m_mapID; 


		public static BaseMessage Create( BinaryReader s)
		{
			GS2U_EnterHome msg = new GS2U_EnterHome();
			msg.Deserialize( s );
			return msg;
		}

		public override MessageType GetId()		
		{
			return MessageType.MSG_GS2U_EnterHome;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldpos = reader.BaseStream.Position;
			// m_homeID is read before m_ownerID. Both are UInt64, so swapping the reads would
			// raise no error and would silently exchange the two values.
			m_homeID = MessageSerializer.Read_UInt64( reader );
			m_ownerID = MessageSerializer.Read_UInt64( reader );
			m_mapID = MessageSerializer.Read_UInt16( reader );
			return (int)(reader.BaseStream.Position - oldpos);
		}

	}
}
