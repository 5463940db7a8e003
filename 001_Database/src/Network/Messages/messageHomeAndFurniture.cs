/*
 * Defines the home, planting, pet-farming, visit-log and furniture messages, together with the
 * record types nested inside them. Classes that override only Serialize write their public fields
 * through MessageSerializer, and classes with a static Create build an instance and fill it
 * through Deserialize. Record types derived from SerializeAble implement both directions, so they
 * can appear singly or in lists inside messages. Every Serialize and Deserialize notes the stream
 * position before it starts and returns the bytes moved, so the field order in each method is the
 * wire layout and must match the other side exactly.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Complete snapshot of one home. It holds the home's ids and names, owner and mate, four uint
	/// scores, left and right ids with names, and the area list. It overrides Create and
	/// Deserialize but not Serialize.
	/// </summary>
	public class GS2U_HomeInfo : BaseMessage
	{
		/// <summary>
		/// Same value that GetId returns. Both spell out the enum member separately, so a rename
		/// must change both.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_HomeInfo;
		
		public ulong					m_homeID;				// 家园ID
		public string					m_homeName = string.Empty;				// 家园名称
		public string					m_serverName = string.Empty;			// 服务器名称

		public ulong					m_ownerID;				// 家园所有者ID
		public string					m_ownerName = string.Empty;			// 家园所有者名称
		public ulong					m_mateID;				// 另一半ID
		public string					m_mateName = string.Empty;				// 另一半名称
		public uint						m_stylish;				// 家园综合评分
		public uint						m_comfort;				// 家园舒适度
		public uint						m_homeLvl;				// 家园层级			
		public uint						m_popularity;			// 家园人气
		public ulong					m_leftID;				// 过去家园ID
		public string					m_leftName = string.Empty;				// 过去家园名称
		public ulong					m_rightID;				// 未来家园ID
		public string					m_rightName = string.Empty;				// 未来家园名称
		/// <summary>
		/// Stays null until Deserialize runs. After that it holds whatever ReadList_HomeArea
		/// returns.
		/// </summary>
		public List<HomeArea>			m_areas;				// 家园暗格列表

		/// <summary>
		/// Static factory returning BaseMessage so it matches the other messages' Create methods.
		/// It discards the byte count returned by Deserialize.
		/// </summary>
		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_HomeInfo msg = new GS2U_HomeInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HomeInfo;
		}

		/// <summary>
		/// Reads the sixteen fields in the exact order they are declared. Inserting, removing or
		/// reordering a read without the same change on the writing side shifts every later field
		/// onto the wrong bytes.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			// Records the start position so the return value is the number of bytes consumed. For
			// example, a start of 16 and an end of 90 returns 74. Reading Position needs a stream
			// that supports it, or the read throws.
			long dataOffset = reader.BaseStream.Position;

			m_homeID = MessageSerializer.Read_UInt64(reader);
			m_homeName = MessageSerializer.Read_String(reader);
			m_serverName = MessageSerializer.Read_String(reader);
			m_ownerID = MessageSerializer.Read_UInt64(reader);
			m_ownerName = MessageSerializer.Read_String(reader);
			m_mateID = MessageSerializer.Read_UInt64(reader);
			m_mateName = MessageSerializer.Read_String(reader);
			m_stylish = MessageSerializer.Read_UInt32(reader);
			m_comfort = MessageSerializer.Read_UInt32(reader);
			m_homeLvl = MessageSerializer.Read_UInt32(reader);
			m_popularity = MessageSerializer.Read_UInt32(reader);
			m_leftID = MessageSerializer.Read_UInt64(reader);
			m_leftName = MessageSerializer.Read_String(reader);
			m_rightID = MessageSerializer.Read_UInt64(reader);
			m_rightName = MessageSerializer.Read_String(reader);
			m_areas = MessageSerializer.ReadList_HomeArea(reader);
			// The long difference is narrowed to int for the SerializeAble-style return value.
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Partial refresh carrying only the home id, name and the four uint stats, in the same
	/// relative order as GS2U_HomeInfo. Owner, mate, neighbour and area data are not in this
	/// message, so they are unchanged by it.
	/// </summary>
	public class GS2U_FreshHomeInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_FreshHomeInfo;

		public ulong					m_homeID;				// 家园ID
		public string					m_homeName = string.Empty;				// 家园名称
		public uint						m_stylish;				// 家园综合评分
		public uint						m_comfort;				// 家园舒适度
		public uint						m_homeLvl;				// 家园层级			
		public uint						m_popularity;			// 家园人气

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_FreshHomeInfo msg = new GS2U_FreshHomeInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_FreshHomeInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;

			m_homeID = MessageSerializer.Read_UInt64(reader);
			m_homeName = MessageSerializer.Read_String(reader);
			m_stylish = MessageSerializer.Read_UInt32(reader);
			m_comfort = MessageSerializer.Read_UInt32(reader);
			m_homeLvl = MessageSerializer.Read_UInt32(reader);
			m_popularity = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Refresh of only the area list. The home id comes first so the list can be tied to a home.
	/// </summary>
	public class GS2U_FreshHomeAreaInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_FreshHomeAreaInfo;

		public ulong					m_homeID;				// 家园ID
		public List<HomeArea>	m_areas;								// 暗格

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_FreshHomeAreaInfo msg = new GS2U_FreshHomeAreaInfo();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_FreshHomeAreaInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;

			m_homeID = MessageSerializer.Read_UInt64(reader);
			m_areas = MessageSerializer.ReadList_HomeArea(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// One item id and count pair used in the upgrade request. Serialize and Deserialize use the
	/// same order, item id then count.
	/// </summary>
	public class UpgradeHomeData : SerializeAble
	{
		public ushort m_itemID; // itemID
		/// <summary>
		/// Held as a byte, so counts run from 0 to 255. An int cast into it without checking wraps,
		/// so 300 becomes 44.
		/// </summary>
		public byte m_num; // 数量

		// Serializes this instance.
		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;

			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_Byte(writer, m_num);

			// Returns the bytes written, the position after the two writes minus the start.
			return (int)(writer.BaseStream.Position - dataOffset);
		}

		// Deserializes the specified reader.
		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;

			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_num = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Request whose whole body is the list of UpgradeHomeData. It overrides only Serialize and has
	/// no Create.
	/// </summary>
	public class U2GS_UpgradeHome : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_UpgradeHome;

		/// <summary>
		/// Not initialised here, so the caller must assign it before Serialize. What happens with
		/// null is decided inside WriteList_UpgradeHomeData.
		/// </summary>
		public List<UpgradeHomeData> m_upgredeDataList;                      // 升级消耗道具列表

		/// Gets the identifier of the message.
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UpgradeHome;
		}

		/// Serializes this instance.
		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;

			MessageSerializer.WriteList_UpgradeHomeData(writer, m_upgredeDataList);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Request carrying a home id and then a name. That order is the wire layout.
	/// </summary>
	public class U2GS_ChangeHomeName : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ChangeHomeName;

		public ulong m_homeID;
		/// <summary>
		/// Defaults to empty instead of null, so Serialize has a string to write even if the caller
		/// never sets it.
		/// </summary>
		public string m_homeName = string.Empty;

		/// Gets the identifier of the message.
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ChangeHomeName;
		}

		/// Serializes this instance.
		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_String(writer, m_homeName);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Request naming one area of a home. The area id is a single byte, so 0 to 255.
	/// </summary>
	public class U2GS_UpgradeHomeArea : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_UpgradeHomeArea;

		public ulong m_homeID;
		public byte m_areaID;				// 区域ID

		/// Gets the identifier of the message.
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UpgradeHomeArea;
		}

		/// Serializes this instance.
		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_Byte(writer, m_areaID);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Request whose only field is the byte m_paga. GS2U_HomeVisitList reads back a byte of the
	/// same name after its ushort total.
	/// </summary>
	public class U2GS_HomeVisit : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_HomeVisit;

		public byte m_paga;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_HomeVisit;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_paga);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// One entry in the visit list: role identity and appearance, home id, closeness, a byte list,
	/// a stylish value and two flags. Serialize and Deserialize walk the same thirteen fields in
	/// the same order, so a record written by one reads back through the other.
	/// </summary>
	public class HomeVisit : SerializeAble
	{
		public ulong m_roleID;
		public string m_roleName = string.Empty;
		public uint m_level;
		public uint m_career;
		/// <summary>
		/// The race and sex fields are signed bytes, range -128 to 127, unlike the unsigned byte
		/// fields elsewhere in this file. Both directions must keep using the SByte variants.
		/// </summary>
		public sbyte m_race;
		public sbyte m_sex;
		public int m_head;
		public ulong m_homeID;
		public int m_closeness; // 亲密度
		/// <summary>
		/// This list sits in the middle of the record. How much of the stream ReadList_Byte
		/// consumes decides where m_stylish begins, so any mismatch here shifts all three trailing
		/// fields.
		/// </summary>
		public List<byte> m_face; // 加成信息
		/// <summary>
		/// Signed int here, while GS2U_HomeInfo carries a field of the same name as uint.
		/// </summary>
		public int m_stylish; // 装修值
		public bool m_isCanPick;//能否采摘
		public bool m_isdecorate;

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.Write_UInt32(writer, m_level);
			MessageSerializer.Write_UInt32(writer, m_career);
			MessageSerializer.Write_SByte(writer, m_race);
			MessageSerializer.Write_SByte(writer, m_sex);
			MessageSerializer.Write_Int32(writer, m_head);
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_Int32(writer, m_closeness);
			// The list is written before the stylish value and the flags, matching the read order
			// in Deserialize.
			MessageSerializer.WriteList_Byte(writer, m_face);
			MessageSerializer.Write_Int32(writer, m_stylish);
			MessageSerializer.Write_Boolean(writer, m_isCanPick);
			MessageSerializer.Write_Boolean(writer, m_isdecorate);

			return (int)(writer.BaseStream.Position - dataOffset);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_level = MessageSerializer.Read_UInt32(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_race = MessageSerializer.Read_SByte(reader);
			m_sex = MessageSerializer.Read_SByte(reader);
			m_head = MessageSerializer.Read_Int32(reader);
			m_homeID = MessageSerializer.Read_UInt64(reader);
			m_closeness = MessageSerializer.Read_Int32(reader);
			m_face = MessageSerializer.ReadList_Byte(reader);
			m_stylish = MessageSerializer.Read_Int32(reader);
			m_isCanPick = MessageSerializer.Read_Boolean(reader);
			m_isdecorate = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// One page of visit entries: a ushort total, the page byte, then the HomeVisit list. It
	/// overrides Create and Deserialize only.
	/// </summary>
	public class GS2U_HomeVisitList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HomeVisitList;

		/// <summary>
		/// A ushort, so the total can be at most 65535.
		/// </summary>
		public ushort m_allnumber;
		public byte m_paga;
		public List<HomeVisit> m_visits;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_HomeVisitList msg = new GS2U_HomeVisitList();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HomeVisitList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_allnumber = MessageSerializer.Read_UInt16(reader);
			m_paga = MessageSerializer.Read_Byte(reader);
			// Read last, after the total and page byte, so its entry count comes from the list
			// encoding and not from m_allnumber.
			m_visits = MessageSerializer.ReadList_HomeVisit(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Request carrying a single role id and nothing else.
	/// </summary>
	public class U2GS_RequestVisitRecord : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestVisitRecord;

		public ulong m_roleID; // 主人id

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestVisitRecord;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer,m_roleID);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// One log entry: who acted, relation and operation bytes, three uint parameters and a 64-bit
	/// timestamp. Both directions share this order. Nothing in this code interprets the three
	/// parameters; they travel as plain uints.
	/// </summary>
	public class VisitRecord : SerializeAble
	{
		public ulong m_roleID;
		public string m_roleName = string.Empty;
		public byte m_relationType; // 关系类型
		public byte m_opType;	// 操作类型
		public uint m_opParam1;
		public uint m_opParam2;
		public uint m_opParam3;
		/// <summary>
		/// Carried as an unsigned 64-bit value. No conversion to a date type happens in this code.
		/// </summary>
		public ulong m_timestamp; // 操作时间戳

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.Write_Byte(writer, m_relationType);
			MessageSerializer.Write_Byte(writer, m_opType);
			MessageSerializer.Write_UInt32(writer, m_opParam1);
			MessageSerializer.Write_UInt32(writer, m_opParam2);
			MessageSerializer.Write_UInt32(writer, m_opParam3);
			MessageSerializer.Write_UInt64(writer, m_timestamp);
			return (int)(writer.BaseStream.Position - dataOffset);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_roleName = MessageSerializer.Read_String(reader);
			m_relationType = MessageSerializer.Read_Byte(reader);
			m_opType = MessageSerializer.Read_Byte(reader);
			m_opParam1 = MessageSerializer.Read_UInt32(reader);
			m_opParam2 = MessageSerializer.Read_UInt32(reader);
			m_opParam3 = MessageSerializer.Read_UInt32(reader);
			m_timestamp = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Message whose body is only the VisitRecord list.
	/// </summary>
	public class GS2U_VisitRecord : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_VisitRecord;
		public List<VisitRecord> m_lists;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_VisitRecord msg = new GS2U_VisitRecord();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_VisitRecord;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_lists = MessageSerializer.ReadList_VisitRecord(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// State of one planted item: home id and area type, item uid and id, a time, health, watering
	/// and compost counters and times, and a flag. Serialize and Deserialize handle the same eleven
	/// fields in the same order.
	/// </summary>
	public class Plant : SerializeAble
	{
		public ulong m_homeID;
		public byte m_areaType;
		public ulong m_itemUid;
		public ushort m_id;
		public uint m_time;
		public byte m_health;//健康度
		public byte m_wateringCount; // 浇水次数
		public uint m_wateringTime; // 浇水时间
		public byte m_compostCount;// 施肥次数
		/// <summary>
		/// A byte, unlike m_wateringTime which is a uint, so this value is limited to 0 to 255.
		/// </summary>
		public byte m_compostTime;// 速度时间
		public bool m_isPestis; // 是否生虫

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			MessageSerializer.Write_UInt64(writer, m_itemUid);
			MessageSerializer.Write_UInt16(writer, m_id);
			MessageSerializer.Write_UInt32(writer, m_time);
			MessageSerializer.Write_Byte(writer, m_health);
			MessageSerializer.Write_Byte(writer, m_wateringCount);
			MessageSerializer.Write_UInt32(writer, m_wateringTime);
			MessageSerializer.Write_Byte(writer, m_compostCount);
			MessageSerializer.Write_Byte(writer, m_compostTime);
			// The flag is written last. Deserialize reads it last as well, so the two stay
			// aligned.
			MessageSerializer.Write_Boolean(writer, m_isPestis);
			return (int)(writer.BaseStream.Position - dataOffset);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_homeID = MessageSerializer.Read_UInt64(reader);
			m_areaType = MessageSerializer.Read_Byte(reader);
			m_itemUid = MessageSerializer.Read_UInt64(reader);
			m_id = MessageSerializer.Read_UInt16(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
			m_health = MessageSerializer.Read_Byte(reader);
			m_wateringCount = MessageSerializer.Read_Byte(reader);
			m_wateringTime = MessageSerializer.Read_UInt32(reader);
			m_compostCount = MessageSerializer.Read_Byte(reader);
			m_compostTime = MessageSerializer.Read_Byte(reader);
			m_isPestis = MessageSerializer.Read_Boolean(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Message whose body is only the Plant list.
	/// </summary>
	public class GS2U_HomePlant_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HomePlant_Sync;
		public List<Plant> m_listPlant;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_HomePlant_Sync msg = new GS2U_HomePlant_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HomePlant_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_listPlant = MessageSerializer.ReadList_Plant(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Request that names a plant by home id, area type and item uid, the same three keys that open
	/// a Plant record. It then gives an operation byte and an item id.
	/// </summary>
	public class U2GS_HomePlantOperate_Request : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_HomePlantOperate_Request;
		public ulong m_homeID;
		public byte m_areaType;
		public ulong m_itemUid;
		/// <summary>
		/// Operation code. GS2U_HomePlantOperate_Ack reads back a byte of the same name.
		/// </summary>
		public byte m_operateType;
		public ushort m_itemID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_HomePlantOperate_Request;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			MessageSerializer.Write_UInt64(writer, m_itemUid);
			MessageSerializer.Write_Byte(writer, m_operateType);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Reply to a plant operation: the acting role, the operation byte, a uint reason, and then one
	/// full Plant record. The Plant is read last, so its length decides where the message ends.
	/// </summary>
	public class GS2U_HomePlantOperate_Ack : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HomePlantOperate_Ack;
		public ulong m_roleID;
		public byte m_operateType;
		public uint m_reason;
		public Plant m_plant;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_HomePlantOperate_Ack msg = new GS2U_HomePlantOperate_Ack();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HomePlantOperate_Ack;
		}

		/// <summary>
		/// Reads the three scalars first and then hands the rest of the stream to Read_Plant.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_operateType = MessageSerializer.Read_Byte(reader);
			m_reason = MessageSerializer.Read_UInt32(reader);
			m_plant = MessageSerializer.Read_Plant(reader); ;
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Farming state for one pet: id, a ushort duration, a 64-bit time and a second ushort
	/// duration, in that order both ways. The durations top out at 65535.
	/// </summary>
	public class FarmingPet : SerializeAble
	{
		public ushort m_petID;
		public ushort m_deltaTime; // 离开家园持续时间
		public ulong m_time; // 进入时间
		public ushort m_lastdeltaTime;  // 上次持续时间

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_UInt16(writer, m_deltaTime);
			MessageSerializer.Write_UInt64(writer, m_time);
			MessageSerializer.Write_UInt16(writer, m_lastdeltaTime);
			return (int)(writer.BaseStream.Position - dataOffset);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_deltaTime = MessageSerializer.Read_UInt16(reader);
			m_time = MessageSerializer.Read_UInt64(reader);
			m_lastdeltaTime = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Message whose body is only the FarmingPet list.
	/// </summary>
	public class GS2U_HomeFarming_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HomeFarming_Sync;
		public List<FarmingPet> m_petList;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_HomeFarming_Sync msg = new GS2U_HomeFarming_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HomeFarming_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_petList = MessageSerializer.ReadList_FarmingPet(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Request with a home id, pet id and area type. U2GS_PutOutPetFarming has the same fields in
	/// the same order, so the two differ only by message type.
	/// </summary>
	public class U2GS_PutPetInFarming : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PutPetInFarming;
		public ulong m_homeID;
		public ushort m_petID;
		public byte m_areaType;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PutPetInFarming;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Reply with a result byte followed by one FarmingPet record read by Read_FarmingPet.
	/// </summary>
	public class GS2U_PutPetInFarmingResults_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PutPetInFarmingResults_Sync;
		public byte m_result;
		public FarmingPet m_petFarming;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_PutPetInFarmingResults_Sync msg = new GS2U_PutPetInFarmingResults_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PutPetInFarmingResults_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_Byte(reader);
			m_petFarming = MessageSerializer.Read_FarmingPet(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Counterpart of U2GS_PutPetInFarming with an identical layout of home id, pet id and area
	/// type.
	/// </summary>
	public class U2GS_PutOutPetFarming : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PutOutPetFarming;
		public ulong m_homeID;
		public ushort m_petID;
		public byte m_areaType;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PutOutPetFarming;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Reply with a result byte and three ushort values, pet id, exp and minutes. Each of the three
	/// ranges from 0 to 65535.
	/// </summary>
	public class GS2U_PutOutPetFarmingResults_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_PutOutPetFarmingResults_Sync;
		public byte m_result;
		public ushort m_petID;
		public ushort m_exp;
		public ushort m_minutes;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_PutOutPetFarmingResults_Sync msg = new GS2U_PutOutPetFarmingResults_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_PutOutPetFarmingResults_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_Byte(reader);
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_exp = MessageSerializer.Read_UInt16(reader);
			m_minutes = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Request with home id, pet id, item id and area type. The item id sits between the pet id and
	/// the area type, so its position differs from the other pet requests.
	/// </summary>
	public class U2GS_GetPetFood : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GetPetFood;
		public ulong m_homeID;
		public ushort m_petID;
		public ushort m_itemID;
		public byte m_areaType;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GetPetFood;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_UInt16(writer, m_petID);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}
	/// <summary>
	/// Reply with a result byte, pet id, item id and a byte count limited to 255.
	/// </summary>
	public class GS2U_GetPetFoodResults_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GetPetFoodResults_Sync;
		public byte m_result;
		public ushort m_petID;
		public ushort m_itemID;
		public byte m_num;

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_GetPetFoodResults_Sync msg = new GS2U_GetPetFoodResults_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GetPetFoodResults_Sync;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_result = MessageSerializer.Read_Byte(reader);
			m_petID = MessageSerializer.Read_UInt16(reader);
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_num = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Placement of one furniture item: unique id, placing role, item id, grid cell, rotation and a
	/// type byte. Serialize and Deserialize keep this order.
	/// </summary>
	public class HomeLayoutInfo : SerializeAble
	{
		public ulong m_uid; // 唯一id
		public ulong m_roleID;// 放置玩家id
		public ushort m_itemID;// 家居id
		public int m_gridID;	// 格子ID
		/// <summary>
		/// Signed int, so negative angles can be carried as they are.
		/// </summary>
		public int m_rotationY; // 旋转角度
		public byte m_type; // 类型 -1 空 1墙 2 地面 0 其他

		// Serializes this instance.
		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_uid);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_Int32(writer, m_gridID);
			MessageSerializer.Write_Int32(writer, m_rotationY);
			MessageSerializer.Write_Byte(writer, m_type);

			return (int)(writer.BaseStream.Position - dataOffset);
		}

		// Deserializes the specified reader.
		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;

			m_uid = MessageSerializer.Read_UInt64(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_gridID = MessageSerializer.Read_Int32(reader);
			m_rotationY = MessageSerializer.Read_Int32(reader);
			m_type = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// One occupant of an interactive piece of furniture: a role id and a seat byte.
	/// </summary>
	public class FurniTruePlayerInfo : SerializeAble
	{
		public ulong m_roleID; // 家居互动的人
		public byte m_seatID; //家居座位ID

        public override int Serialize(BinaryWriter writer)
        {
            long dataOffset = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_Byte(writer, m_seatID);

            return (int)(writer.BaseStream.Position - dataOffset);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long dataOffset = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_seatID = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - dataOffset);
        }
	}

    /// <summary>
    /// Interaction state for one furniture uid: a list of occupant records between the uid and a
    /// further role id. The trailing m_roleID can only be found after the whole list is consumed,
    /// so both methods must keep this exact order.
    /// </summary>
    public class FurniInteractTrueData : SerializeAble
    {
		public ulong m_itemUID;
		/// <summary>
		/// Not initialised here. The caller sets it before Serialize, and Deserialize replaces it
		/// with the result of ReadList_FurniTruePlayerInfo.
		/// </summary>
		public List<FurniTruePlayerInfo> m_playerList;
		public ulong m_roleID;

        // Serializes this instance.
        public override int Serialize(BinaryWriter writer)
        {
            long dataOffset = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_itemUID);
			MessageSerializer.WriteList_FurniTruePlayerInfo(writer, m_playerList);
			MessageSerializer.Write_UInt64(writer, m_roleID);

            return (int)(writer.BaseStream.Position - dataOffset);
        }

        // Deserializes the specified reader.
        public override int Deserialize(BinaryReader reader)
        {
            long dataOffset = reader.BaseStream.Position;
            m_itemUID = MessageSerializer.Read_UInt64(reader);
			m_playerList = MessageSerializer.ReadList_FurniTruePlayerInfo(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - dataOffset);
        }
    }

	/// <summary>
	/// Full furniture snapshot: a greeting string, two level bytes, wall and floor ids, a decorated
	/// flag, the layout list and then the interaction list. It overrides Create and Deserialize
	/// only.
	/// </summary>
	public class GS2U_SendAllFurniInfo_Sync : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SendAllFurniInfo_Sync;

		public string m_greetings = string.Empty; // 留言

		public byte m_furniTrueLevel; // 采光等级
		public byte m_extendLevel; // 阁楼层数
		public ushort m_wallID; // 墙壁id
		public ushort m_floorID;// 地板id
		public bool m_isdecorate; // 是否被装修过
		public List<HomeLayoutInfo> m_betweenExampleData; // 家居列表
		public List<FurniInteractTrueData> m_interactList; // 家居互动

		static public BaseMessage Create(BinaryReader s)
		{
			GS2U_SendAllFurniInfo_Sync msg = new GS2U_SendAllFurniInfo_Sync();
			msg.Deserialize(s);
			return msg;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SendAllFurniInfo_Sync;
		}

		/// <summary>
		/// Reads the fixed fields first and then both lists, layout before interactions. Swapping
		/// the two list reads would misparse both lists.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long dataOffset = reader.BaseStream.Position;
			m_greetings = MessageSerializer.Read_String(reader);
			m_furniTrueLevel = MessageSerializer.Read_Byte(reader);
			m_extendLevel = MessageSerializer.Read_Byte(reader);
			m_wallID = MessageSerializer.Read_UInt16(reader);
			m_floorID = MessageSerializer.Read_UInt16(reader);
			m_isdecorate = MessageSerializer.Read_Boolean(reader);
			m_betweenExampleData = MessageSerializer.ReadList_HomeLayoutInfo(reader);
			m_interactList = MessageSerializer.ReadList_FurniInteractTrueData(reader);
			return (int)(reader.BaseStream.Position - dataOffset);
		}
	}

	/// <summary>
	/// Request naming a home and a single type byte.
	/// </summary>
	public class U2GS_ExtendArea : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ExtendArea;

		public ulong m_homeID;
		public byte m_areaType; // 0 搭建地板 1 搭建阁楼

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ExtendArea;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long dataOffset = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_homeID);
			MessageSerializer.Write_Byte(writer, m_areaType);
			return (int)(writer.BaseStream.Position - dataOffset);
		}
	}

}
