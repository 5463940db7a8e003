/*
 * Defines the binary layouts for a group of pet, catalog, reward, power, PvE and PvP messages
 * built on BaseMessage and SerializeAble. Every field is read or written through MessageSerializer
 * in the order the fields are declared. Classes that only override Serialize are filled in by the
 * caller and then written out. Classes with a static Create and a Deserialize are built from a
 * BinaryReader, and PetReName has both. Each Serialize or Deserialize records the stream Position
 * before and after and returns the difference as its byte count, so the underlying stream must
 * support Position. The SerializeAble types carry no message ID and are used here as list items or
 * single fields inside messages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
namespace Network.Messages
{
	/// <summary>
	/// This message is read only. Its body is a UInt64 followed by two floats, and the class has no
	/// Serialize override.
	/// </summary>
	public class GS2U_OffMountPetAck : BaseMessage
	{
		/// <summary>
		/// This constant and GetId return the same MessageType, so code can match on the type
		/// without an instance. If one is changed without the other, they will disagree.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_OffMountPetAck;
		// Attribute
		public UInt64 m_code; 
		public float m_x; 
		public float m_y; 
 		
		/// <summary>
		/// Factory that creates an empty instance, fills it from the reader and returns it as a
		/// BaseMessage. The byte count from Deserialize is discarded, so the caller relies on the
		/// reader having advanced past this body.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_OffMountPetAck ret = new GS2U_OffMountPetAck();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_OffMountPetAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			// Position is captured first so the return value is the number of bytes this body
			// consumed. If MessageSerializer reads these types at their usual widths, that is 8 +
			// 4 + 4 = 16.
			long startPosition = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			// The order of these reads is the wire order. Swapping the m_x and m_y reads would
			// silently exchange the two floats, because both have the same width and nothing in
			// the stream marks which is which.
			m_x = MessageSerializer.Read_Single(reader);
			m_y = MessageSerializer.Read_Single(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Read-only message whose whole body is one UInt64.
	/// </summary>
	public class GS2U_PetSleep : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetSleep;
		// Attribute
		public UInt64 m_code; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetSleep ret = new GS2U_PetSleep();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetSleep;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message. The caller sets both byte fields, and then Serialize writes m_equipID
	/// before m_type.
	/// </summary>
	public class U2GS_PetStr : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetStr;
		// Attribute
		public byte m_equipID; 
		public byte m_type; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetStr;
		}

		/// <summary>
		/// Returns the bytes written, measured from the stream position. This is 2 when each
		/// Write_Byte emits one byte.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_equipID);
			MessageSerializer.Write_Byte(writer, m_type);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The whole body is one PetEquipInfo, and its size is whatever Read_PetEquipInfo consumes from
	/// the reader.
	/// </summary>
	public class GS2U_PetStrAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetStrAck;
		// Attribute
		public PetEquipInfo m_petEquipInfo; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetStrAck ret = new GS2U_PetStrAck();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetStrAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petEquipInfo = MessageSerializer.Read_PetEquipInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// This is the only class here with both Serialize and Deserialize. They mirror each other,
	/// writing and reading a UInt16 and then a string, so a change to one must be made to the
	/// other.
	/// </summary>
	public class PetReName : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_PetReName;
		// Attribute
		public UInt16 m_petID; 
		/// <summary>
		/// Initialised to string.Empty so that a caller who sends without setting a name still
		/// passes a non-null string to Write_String. Deserialize overwrites it.
		/// </summary>
		public string m_name = string.Empty; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			PetReName ret = new PetReName();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_PetReName;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_String(writer, m_name);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_name = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message that writes m_petID, m_slot and m_status in that order.
	/// GS2U_PetAssistUpdateSlot reads the slot before the pet ID, so the order in each class is its
	/// own and must not be copied between classes.
	/// </summary>
	public class U2GS_PetAssistBattle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetAssistBattle;
		// Attribute
		public UInt16 m_petID; 
		public byte m_slot; 
		public byte m_status; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetAssistBattle;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_Byte(writer, m_slot);
			MessageSerializer.Write_Byte(writer, m_status);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record with no message ID. GS2U_PetAssistInit receives a list of these. Serialize and
	/// Deserialize both use pet ID then slot, with 2 + 1 = 3 bytes at usual widths.
	/// </summary>
	public class AssistBattleInfo : SerializeAble
	{
		// Attribute
		public UInt16 m_petID; 
		public byte m_slot; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_Byte(writer, m_slot);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_slot = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	public class GS2U_PetAssistInit : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetAssistInit;
		// Attribute
		public List<AssistBattleInfo> m_infoList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetAssistInit ret = new GS2U_PetAssistInit();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetAssistInit;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_infoList = MessageSerializer.ReadList_AssistBattleInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Reads m_slot before m_petID, which is the reverse of AssistBattleInfo and
	/// U2GS_PetAssistBattle. Reordering these reads to match those classes would make it misread
	/// the stream.
	/// </summary>
	public class GS2U_PetAssistUpdateSlot : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetAssistUpdateSlot;
		// Attribute
		public byte m_slot; 
		public UInt16 m_petID; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetAssistUpdateSlot ret = new GS2U_PetAssistUpdateSlot();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetAssistUpdateSlot;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_slot = MessageSerializer.Read_Byte(reader);
			m_petID = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Read-only message that pairs a UInt16 pet ID with one status byte, so status values range
	/// from 0 to 255.
	/// </summary>
	public class GS2U_UpdatePetStatus : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdatePetStatus;
		// Attribute
		public UInt16 m_petID; 
		public byte m_status; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UpdatePetStatus ret = new GS2U_UpdatePetStatus();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UpdatePetStatus;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_status = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Uses the same string read as PetReName, but the string is preceded by a UInt64 instead of a
	/// UInt16. The two bodies therefore differ in length and cannot be parsed with each other's
	/// code.
	/// </summary>
	public class GS2U_PetReName : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetReName;
		// Attribute
		public UInt64 m_code; 
		public string m_name = string.Empty; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetReName ret = new GS2U_PetReName();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetReName;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_code = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message whose body is a single UInt64 that the caller sets before Serialize.
	/// </summary>
	public class U2GS_PetDisapear : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetDisapear;
		// Attribute
		public UInt64 m_code; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetDisapear;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_code);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// m_num is a byte, so only 0 to 255 can be sent. An unchecked cast from a larger integer
	/// wraps, so for example 300 becomes 44.
	/// </summary>
	public class U2GS_PetAddAtta : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetAddAtta;
		// Attribute
		public UInt16 m_petID; 
		public byte m_num; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetAddAtta;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_Byte(writer, m_num);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Has the same layout as GS2U_PetAttaSaveRes: a UInt16 followed by a list of AddProp. Only the
	/// MessageType tells them apart, so handlers must go by GetId rather than by shape.
	/// </summary>
	public class GS2U_PetAddAttaRes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetAddAttaRes;
		// Attribute
		public UInt16 m_petID; 
		public List<AddProp> m_propList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetAddAttaRes ret = new GS2U_PetAddAttaRes();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetAddAttaRes;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_propList = MessageSerializer.ReadList_AddProp(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message carrying only the UInt16 pet ID.
	/// </summary>
	public class U2GS_PetAttaSave : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetAttaSave;
		// Attribute
		public UInt16 m_petID; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetAttaSave;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Same layout as GS2U_PetAddAttaRes. The list is null until Deserialize assigns it.
	/// </summary>
	public class GS2U_PetAttaSaveRes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetAttaSaveRes;
		// Attribute
		public UInt16 m_petID; 
		public List<AddProp> m_propList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetAttaSaveRes ret = new GS2U_PetAttaSaveRes();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetAttaSaveRes;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_propList = MessageSerializer.ReadList_AddProp(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record of a UInt16 id and a byte star level, mirrored in both directions. The byte
	/// type limits the star level to 0 to 255.
	/// </summary>
	public class CatalogNode : SerializeAble
	{
		// Attribute
		public UInt16 m_id; 
		public byte m_starLevel; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_id);
			MessageSerializer.Write_Byte(writer, m_starLevel);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt16(reader);
			m_starLevel = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The whole body is one list of CatalogNode, and its length in bytes depends on how many nodes
	/// the list holds.
	/// </summary>
	public class GS2U_UpdateCatalogList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdateCatalogList;
		// Attribute
		public List<CatalogNode> m_catalogList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UpdateCatalogList ret = new GS2U_UpdateCatalogList();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UpdateCatalogList;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_catalogList = MessageSerializer.ReadList_CatalogNode(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Empty body with no fields. Serialize writes nothing and returns 0, because the start and end
	/// positions are equal. The request is carried by its MessageType alone.
	/// </summary>
	public class U2GS_RequstReward : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequstReward;
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequstReward;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Read-only message with a single byte, so the reward level ranges from 0 to 255.
	/// </summary>
	public class GS2U_AckRewardLevel : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AckRewardLevel;
		// Attribute
		public byte m_rewardLevel; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AckRewardLevel ret = new GS2U_AckRewardLevel();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AckRewardLevel;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_rewardLevel = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// m_petList has no initializer, so it is null unless the caller assigns a list before calling
	/// Serialize.
	/// </summary>
	public class U2GS_StandSort : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_StandSort;
		// Attribute
		public List<UInt16> m_petList; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_StandSort;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_UInt16(writer, m_petList);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Its body is a UInt16 list like U2GS_StandSort's, but it is decoded here rather than written.
	/// </summary>
	public class GS2U_AckStandSort : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_AckStandSort;
		// Attribute
		public List<UInt16> m_petList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_AckStandSort ret = new GS2U_AckStandSort();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_AckStandSort;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petList = MessageSerializer.ReadList_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The body is a signed 32-bit value, so negative numbers decode as they are and are not
	/// clamped.
	/// </summary>
	public class GS2U_UpdatePower : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdatePower;
		// Attribute
		public Int32 m_power; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UpdatePower ret = new GS2U_UpdatePower();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UpdatePower;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_power = MessageSerializer.Read_Int32(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// An Int32 is followed by two SByte counts. The SByte type limits each count to -128 to 127,
	/// so a byte of 200 on the wire would read back as -56.
	/// </summary>
	public class GS2U_BuyPowerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_BuyPowerInfo;
		// Attribute
		public Int32 m_money; 
		public SByte m_allCount; 
		public SByte m_curCount; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuyPowerInfo ret = new GS2U_BuyPowerInfo();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_BuyPowerInfo;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_money = MessageSerializer.Read_Int32(reader);
			m_allCount = MessageSerializer.Read_SByte(reader);
			m_curCount = MessageSerializer.Read_SByte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Empty body, like U2GS_RequstReward. Serialize returns 0 and only the MessageType is sent.
	/// </summary>
	public class U2GS_BuyPower : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyPower;
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyPower;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Sends an Int32 id, while U2GS_PetPveSweep sends a UInt16 id. The two requests therefore
	/// encode the same id value with different widths.
	/// </summary>
	public class U2GS_RequestBattle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestBattle;
		// Attribute
		public Int32 m_id; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestBattle;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Int32(writer, m_id);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record of two Int16 values, each limited to -32768 to 32767. It is 2 + 2 = 4 bytes at
	/// usual widths in both directions.
	/// </summary>
	public class PveItem : SerializeAble
	{
		// Attribute
		public Int16 m_id; 
		public Int16 m_num; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Int16(writer, m_id);
			MessageSerializer.Write_Int16(writer, m_num);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_Int16(reader);
			m_num = MessageSerializer.Read_Int16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Reads two signed bytes around two Int32 values and then the variable-length PveItem list.
	/// Because the list comes last, the fixed fields before it sit at constant offsets from the
	/// start of the body: 1 + 4 + 4 + 1 = 10 bytes at usual widths.
	/// </summary>
	public class GS2U_PVEBattleResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PVEBattleResult;
		// Attribute
		public SByte m_res; 
		public Int32 m_coin; 
		public Int32 m_exp; 
		public SByte m_score; 
		public List<PveItem> m_itemList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PVEBattleResult ret = new GS2U_PVEBattleResult();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PVEBattleResult;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_res = MessageSerializer.Read_SByte(reader);
			m_coin = MessageSerializer.Read_Int32(reader);
			m_exp = MessageSerializer.Read_Int32(reader);
			m_score = MessageSerializer.Read_SByte(reader);
			m_itemList = MessageSerializer.ReadList_PveItem(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record, mirrored in both directions, holding a byte count, two Int32 values and its
	/// own PveItem list. GS2U_PetPveSweepAck holds a list of these, so each entry carries a
	/// separate item list.
	/// </summary>
	public class PveSweep : SerializeAble
	{
		// Attribute
		public byte m_num; 
		public Int32 m_coin; 
		public Int32 m_exp; 
		public List<PveItem> m_itemList; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_num);
			MessageSerializer.Write_Int32(writer, m_coin);
			MessageSerializer.Write_Int32(writer, m_exp);
			MessageSerializer.WriteList_PveItem(writer, m_itemList);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_num = MessageSerializer.Read_Byte(reader);
			m_coin = MessageSerializer.Read_Int32(reader);
			m_exp = MessageSerializer.Read_Int32(reader);
			m_itemList = MessageSerializer.ReadList_PveItem(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The body is a list of PveSweep entries. Each entry's nested item list makes the total length
	/// depend on every entry's item count.
	/// </summary>
	public class GS2U_PetPveSweepAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PetPveSweepAck;
		// Attribute
		public List<PveSweep> m_sweepList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PetPveSweepAck ret = new GS2U_PetPveSweepAck();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PetPveSweepAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_sweepList = MessageSerializer.ReadList_PveSweep(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message that carries a single UInt16 id.
	/// </summary>
	public class U2GS_PetPveSweep : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetPveSweep;
		// Attribute
		public UInt16 m_id; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetPveSweep;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_id);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record with six fixed-width fields followed by a string and a UInt16 list. Serialize
	/// and Deserialize handle the same eight fields in the same order, and they must stay in step.
	/// </summary>
	public class PvPCityInfo : SerializeAble
	{
		// Attribute
		public byte m_cityID; 
		public UInt64 m_cityTime; 
		public UInt64 m_roleID; 
		public UInt32 m_cityHp; 
		public UInt32 m_cityMax; 
		public UInt32 m_force; 
		/// <summary>
		/// The empty default means Serialize always passes a non-null name to Write_String unless a
		/// caller assigns null.
		/// </summary>
		public string m_roleName = string.Empty; 
		public List<UInt16> m_petList; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_cityTime);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt32(writer, m_cityHp);
			MessageSerializer.Write_UInt32(writer, m_cityMax);
			MessageSerializer.Write_UInt32(writer, m_force);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.WriteList_UInt16(writer, m_petList);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		/// <summary>
		/// The fixed part before the name is 1 + 8 + 8 + 4 + 4 + 4 = 29 bytes at usual widths. The
		/// string and list lengths are added after that.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_cityID = MessageSerializer.Read_Byte(reader);
			m_cityTime = MessageSerializer.Read_UInt64(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_cityHp = MessageSerializer.Read_UInt32(reader);
			m_cityMax = MessageSerializer.Read_UInt32(reader);
			m_force = MessageSerializer.Read_UInt32(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_petList = MessageSerializer.ReadList_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Nested record of a UInt64, two bytes, a UInt64 and a string, written and read in that same
	/// order. The fixed part is 8 + 1 + 1 + 8 = 18 bytes at usual widths.
	/// </summary>
	public class PvpBattleReportInfo : SerializeAble
	{
		// Attribute
		public UInt64 m_time; 
		public byte m_type; 
		public byte m_cityID; 
		public UInt64 m_roleID; 
		public string m_roleName = string.Empty; 
 		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_time);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);
			return (int)(writer.BaseStream.Position - startPosition);
		}
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_time = MessageSerializer.Read_UInt64(reader);
			m_type = MessageSerializer.Read_Byte(reader);
			m_cityID = MessageSerializer.Read_Byte(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Empty body. Serialize returns 0.
	/// </summary>
	public class U2GS_PvpBattleInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PvpBattleInfo;
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PvpBattleInfo;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Reads five fields in sequence, three of them lists. Because m_point comes after the
	/// variable-length m_pl, its offset depends on how many entries m_pl holds.
	/// </summary>
	public class GS2U_PvpBattleInfoRes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleInfoRes;
		// Attribute
		public byte m_reel; 
		public List<UInt16> m_pl; 
		public UInt16 m_point; 
		public List<PvPCityInfo> m_cl; 
		public List<PvpBattleReportInfo> m_bpl; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PvpBattleInfoRes ret = new GS2U_PvpBattleInfoRes();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleInfoRes;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_reel = MessageSerializer.Read_Byte(reader);
			m_pl = MessageSerializer.ReadList_UInt16(reader);
			m_point = MessageSerializer.Read_UInt16(reader);
			m_cl = MessageSerializer.ReadList_PvPCityInfo(reader);
			m_bpl = MessageSerializer.ReadList_PvpBattleReportInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Outgoing message. m_petList is null unless the caller assigns a list before calling
	/// Serialize.
	/// </summary>
	public class U2GS_PvpPosSave : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PvpPosSave;
		// Attribute
		public List<UInt16> m_petList; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PvpPosSave;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_UInt16(writer, m_petList);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The acknowledgement decodes the same UInt16 list shape that U2GS_PvpPosSave writes.
	/// </summary>
	public class GS2U_PvpPosSaveAck : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpPosSaveAck;
		// Attribute
		public List<UInt16> m_petList; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PvpPosSaveAck ret = new GS2U_PvpPosSaveAck();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpPosSaveAck;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_petList = MessageSerializer.ReadList_UInt16(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Sends a byte and a UInt64, the same types that PvPCityInfo stores in m_cityID and m_roleID.
	/// </summary>
	public class U2GS_RequestPvpBattle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestPvpBattle;
		// Attribute
		public byte m_cityID; 
		public UInt64 m_roleID; 
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestPvpBattle;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_cityID);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Starts like GS2U_PVEBattleResult, with an SByte and two Int32 values, but ends with a single
	/// PvPCityInfo read through Read_PvPCityInfo instead of an item list and a score.
	/// </summary>
	public class GS2U_PvpBattleResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleResult;
		// Attribute
		public SByte m_res; 
		public Int32 m_coin; 
		public Int32 m_exp; 
		public PvPCityInfo m_pi; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PvpBattleResult ret = new GS2U_PvpBattleResult();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleResult;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_res = MessageSerializer.Read_SByte(reader);
			m_coin = MessageSerializer.Read_Int32(reader);
			m_exp = MessageSerializer.Read_Int32(reader);
			m_pi = MessageSerializer.Read_PvPCityInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// The body is a single PvpBattleReportInfo, with no list wrapper around it.
	/// </summary>
	public class GS2U_PvpBattleUpdateReport : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PvpBattleUpdateReport;
		// Attribute
		public PvpBattleReportInfo m_br; 
 		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_PvpBattleUpdateReport ret = new GS2U_PvpBattleUpdateReport();
			ret.Deserialize(s);
			return ret;
		}
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PvpBattleUpdateReport;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_br = MessageSerializer.Read_PvpBattleReportInfo(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
    }
	/// <summary>
	/// Empty body. Serialize returns 0 and the request is identified only by its MessageType.
	/// </summary>
	public class U2GS_BuyReel : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_BuyReel;
 		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyReel;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - startPosition);
		}
    }
}
