/*
 * Defines the binary messages for lottery refresh times, world level, the tower battle,
 * cross-server rankings, the team arena and AngelInvestment entries, each tied to one MessageType
 * value. Messages sent from server to client expose a static Create that builds an instance and
 * fills it from a BinaryReader through Deserialize. Messages sent from client to server fill
 * public fields and write them with Serialize, and three classes do both. Row types derived from
 * SerializeAble write and read the same fields in the same order, and list messages obtain them
 * through MessageSerializer list readers. Every Serialize and Deserialize returns the bytes it
 * moved, measured from the stream position before and after.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Server message whose payload is two unsigned 64-bit timestamps read back to back, gold first
	/// and diamond second.
	/// </summary>
	public class GS2U_LotteryResetTime : BaseMessage
	{
		/// <summary>
		/// Holds the same value that GetId returns, so a caller can match the type without an
		/// instance; keep the two equal when either changes.
		/// </summary>
		public const MessageType ID = MessageType.MSG_GS2U_LotteryResetTime;
		
		public ulong m_goldFreeRstTime;		//金币免费刷新时间（下一次免费刷新的开始时间，大于服务器当前时间则可以免费刷新）
		public ulong m_diamondFreeRstTime;		//钻石免费刷新时间（下一次免费刷新的开始时间，大于服务器当前时间则可以免费刷新）
		
		/// <summary>
		/// Receive-path factory: it builds an empty instance, lets Deserialize consume the payload
		/// from the reader's current position, and returns it as the base type, so the caller must
		/// cast back to reach the fields. The byte count returned by Deserialize is discarded here.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LotteryResetTime inst = new GS2U_LotteryResetTime();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LotteryResetTime;
		}
		
		/// <summary>
		/// Reads the fields in wire order and returns how far the stream moved; if Position is 100
		/// before and 116 after, the result is 16. Reading Position needs a seekable stream,
		/// because Stream.Position throws NotSupportedException on streams that cannot seek.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// Order is the only thing that tells the two values apart: both are the same type, so
			// swapping these reads would put the diamond time into the gold field with no error.
			m_goldFreeRstTime = MessageSerializer.Read_UInt64(reader);
			m_diamondFreeRstTime = MessageSerializer.Read_UInt64(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
    /// <summary>
    /// 世界等级
    /// </summary>
	public class GS2U_WorldLevel : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_WorldLevel;
		
		/// <summary>
		/// A single byte, so the level ranges from 0 to 255.
		/// </summary>
		public byte m_worldLevel;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_WorldLevel inst = new GS2U_WorldLevel();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_WorldLevel;
		}
		
		/// <summary>
		/// Consumes only the level byte, so the returned count is the size of that one read.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_worldLevel = MessageSerializer.Read_Byte(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	// 幻斗塔战斗
	
	public class GS2U_HDBattlePhase : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HDBattlePhase;
		
		/// <summary>
		/// This class only carries the phase and the two parameters; it gives them no meaning of
		/// its own.
		/// </summary>
		public byte m_phase;
		public ushort m_param1;
		public ushort m_param2;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_HDBattlePhase inst = new GS2U_HDBattlePhase();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HDBattlePhase;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// Wire layout is one byte followed by two 16-bit values, and the sender must write
			// them in this same order.
			m_phase = MessageSerializer.Read_Byte(reader);
			m_param1 = MessageSerializer.Read_UInt16(reader);
			m_param2 = MessageSerializer.Read_UInt16(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	public class GS2U_HDBattleCD : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HDBattleCD;
		
		/// <summary>
		/// As a ushort the countdown tops out at 65535 seconds.
		/// </summary>
		public ushort m_time;		// 秒
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_HDBattleCD inst = new GS2U_HDBattleCD();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HDBattleCD;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// The whole payload is this single 16-bit read.
			m_time = MessageSerializer.Read_UInt16(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}

	/// <summary>
	/// One ranking row for the tower battle exploits list. Serialize and Deserialize walk the same
	/// eight fields in the same order, which is what lets a row written by one side be read by the
	/// other; a new field has to be added at the same place in both methods.
	/// </summary>
	public class HDBattleExploit : SerializeAble
	{
		public byte m_rankID;
		public byte m_camp;
		public ulong m_roleID;
		/// <summary>
		/// Starts as an empty string rather than null, and Deserialize replaces it with whatever
		/// Read_String returns.
		/// </summary>
		public string m_name = string.Empty;
        public string m_servername = string.Empty;
		public ushort m_killNum;
		public ushort m_asKillNum;
		public uint m_exploit;
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_Byte(writer, m_rankID);
			MessageSerializer.Write_Byte(writer, m_camp);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			// The two names sit between fixed-size fields, so the offset of every later field
			// depends on how long these strings encode.
			MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
			MessageSerializer.Write_UInt16(writer, m_killNum);
			MessageSerializer.Write_UInt16(writer, m_asKillNum);
			MessageSerializer.Write_UInt32(writer, m_exploit);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// Mirrors Serialize field for field; a mismatch in order or width here would shift
			// every following value.
			m_rankID = MessageSerializer.Read_Byte(reader);
			m_camp = MessageSerializer.Read_Byte(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
			m_killNum = MessageSerializer.Read_UInt16(reader);
			m_asKillNum = MessageSerializer.Read_UInt16(reader);
			m_exploit = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}

	
	/// <summary>
	/// Server message holding a type byte followed by a list of HDBattleExploit rows.
	/// </summary>
	public class GS2U_HDBattleExploits : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_HDBattleExploits;
		
		public byte m_type;		// 0.战前10名 1.战后我方功勋排行
		
		/// <summary>
		/// Null until Deserialize assigns the list produced by the list reader.
		/// </summary>
		public List<HDBattleExploit> m_exploits;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_HDBattleExploits inst = new GS2U_HDBattleExploits();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_HDBattleExploits;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// The type byte precedes the list on the wire, so it must be read first.
			m_type = MessageSerializer.Read_Byte(reader);
			m_exploits = MessageSerializer.ReadList_HDBattleExploit(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	/// <summary>
	/// Client request with no payload; the message type alone carries its meaning.
	/// </summary>
	public class U2GS_RequestHDBattleExploits : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattleExploits;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestHDBattleExploits;
		}
		
		/// <summary>
		/// Writes nothing, so the start and end positions match and the method returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
	}
	
	/// <summary>
	/// Another empty request: only the message type identifies it.
	/// </summary>
	public class U2GS_RequestHDBattleCD : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattleCD;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestHDBattleCD;
		}
		
		/// <summary>
		/// Returns 0, since no bytes are written between the two position reads.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
	}
	
	/// <summary>
	/// Empty request identified solely by its message type.
	/// </summary>
	public class U2GS_RequestHDBattle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestHDBattle;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestHDBattle;
		}
		
		/// <summary>
		/// Produces a zero-length payload and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
	}

	// 跨服战
	public class CrosBattleExploit : SerializeAble
	{
		/// <summary>
		/// The second field here is a 32-bit m_career where HDBattleExploit has a one-byte m_camp,
		/// so the two row layouts cannot read each other's bytes.
		/// </summary>
		public byte m_rankID;
		public uint m_career;
		public ulong m_roleID;
		public string m_name = string.Empty;
        public string m_servername = string.Empty;
		public uint m_force;
		public uint m_exploit;
		
		/// <summary>
		/// Writes rank, career, role id, two strings, force and exploit; Deserialize must read them
		/// in exactly this order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_Byte(writer, m_rankID);
			MessageSerializer.Write_UInt32(writer, m_career);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
			MessageSerializer.Write_UInt32(writer, m_force);
			MessageSerializer.Write_UInt32(writer, m_exploit);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Reads back the layout Serialize writes, returning the total bytes consumed including
		/// both variable-length strings.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_rankID = MessageSerializer.Read_Byte(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
			m_force = MessageSerializer.Read_UInt32(reader);
			m_exploit = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}

	
	/// <summary>
	/// Server message whose only payload is a list of CrosBattleExploit rows.
	/// </summary>
	public class GS2U_CrosBattleExploits : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CrosBattleExploits;
		
		/// <summary>
		/// Remains null until Deserialize runs.
		/// </summary>
		public List<CrosBattleExploit> m_ranks;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CrosBattleExploits inst = new GS2U_CrosBattleExploits();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CrosBattleExploits;
		}
		
		/// <summary>
		/// The list reader consumes the entire payload, so the returned count equals the full
		/// message body length.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_ranks = MessageSerializer.ReadList_CrosBattleExploit(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}

	/// <summary>
	/// Client request with an empty body.
	/// </summary>
	public class U2GS_RequestCrosRanks : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestCrosRanks;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestCrosRanks;
		}
		
		/// <summary>
		/// Writes nothing and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
	}

    // 轮回竞技场
    public class ArenaTeamMemberInfo : SerializeAble
    {
        /// <summary>
        /// m_id and m_code are both 64-bit values written first, ahead of the name.
        /// </summary>
        public ulong m_id;
        public ulong m_code;
		public string m_name = string.Empty;
        public bool m_isLeader;
        public bool m_isPrepare;
        public byte m_level;
        public uint m_career;
        /// <summary>
        /// Force is 64-bit in this row but 32-bit in the cross-server rank rows further down, so
        /// values are not interchangeable without a width check.
        /// </summary>
        public ulong m_force;
        public uint m_arenaVal;
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_UInt64(writer, m_id);
			MessageSerializer.Write_UInt64(writer, m_code);
			MessageSerializer.Write_String(writer, m_name);
			// The two booleans follow the name, and the reader takes them in the same
			// leader-then-prepare order.
			MessageSerializer.Write_Boolean(writer, m_isLeader);
            MessageSerializer.Write_Boolean(writer, m_isPrepare);
			MessageSerializer.Write_Byte(writer, m_level);
			MessageSerializer.Write_UInt32(writer, m_career);
			MessageSerializer.Write_UInt64(writer, m_force);
			MessageSerializer.Write_UInt32(writer, m_arenaVal);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Mirrors Serialize exactly; changing one method without the other breaks every member row
		/// after the first.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_id = MessageSerializer.Read_UInt64(reader);
			m_code = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_isLeader = MessageSerializer.Read_Boolean(reader);
            m_isPrepare = MessageSerializer.Read_Boolean(reader);
			m_level = MessageSerializer.Read_Byte(reader);
			m_career = MessageSerializer.Read_UInt32(reader);
			m_force = MessageSerializer.Read_UInt64(reader);
			m_arenaVal = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	/// <summary>
	/// Server message carrying the current member list of the arena team.
	/// </summary>
	public class GS2U_UpdateArenaTeamMember : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_UpdateArenaTeamMember;
		
		/// <summary>
		/// Null until Deserialize assigns the list produced by the list reader.
		/// </summary>
		public List<ArenaTeamMemberInfo> m_teamMemberInfos;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_UpdateArenaTeamMember inst = new GS2U_UpdateArenaTeamMember();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_UpdateArenaTeamMember;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			// The list is the whole payload, so the returned count is its full encoded size.
			m_teamMemberInfos = MessageSerializer.ReadList_ArenaTeamMemberInfo(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
	}

    /// <summary>
    /// Client message whose only payload is one 64-bit id.
    /// </summary>
    public class U2GS_AddArenaTeamMember : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddArenaTeamMember;

        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddArenaTeamMember;
        }

        /// <summary>
        /// Writes just m_id, so the payload size is that of one UInt64 write.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_id);

            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Although named as a reply, this class only writes: role id first, then a result byte.
    /// </summary>
    public class U2GS_AddArenaTeamMemberAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddArenaTeamMemberAck;

        public ulong m_roleID;
        /// <summary>
        /// One byte; the values it may hold are not defined in this class.
        /// </summary>
        public byte m_result;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddArenaTeamMemberAck;
        }

        /// <summary>
        /// Role id precedes the result byte, and the receiver must read them in that order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_Byte(writer, m_result);

            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Server message carrying a role id and a name.
    /// </summary>
    public class GS2U_AddArenaTeamMemberRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddArenaTeamMemberRequest;

        public ulong m_roleID;
        public string m_name = string.Empty;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddArenaTeamMemberRequest inst = new GS2U_AddArenaTeamMemberRequest();
            inst.Deserialize(s);
            return (BaseMessage)inst;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddArenaTeamMemberRequest;
        }

        /// <summary>
        /// Reads the 64-bit role id before the name string.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;

            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Sent and received with one class: Serialize and Deserialize use the same flag-then-id
    /// layout.
    /// </summary>
    public class DeleteArenaTeamMember : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_DeleteArenaTeamMember;
        
        public bool m_isMyself;
        public ulong m_id;
		
		public static BaseMessage Create(BinaryReader s)
		{
			DeleteArenaTeamMember inst = new DeleteArenaTeamMember();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_DeleteArenaTeamMember;
		}

        /// <summary>
        /// Boolean first, then the 64-bit id.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_Boolean(writer, m_isMyself);
			MessageSerializer.Write_UInt64(writer, m_id);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Reads the flag before the id to match Serialize.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
            m_isMyself = MessageSerializer.Read_Boolean(reader);
			m_id = MessageSerializer.Read_UInt64(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Also two-way, but here the id comes before the flag, the reverse of DeleteArenaTeamMember's
    /// order, so the two cannot share parsing code.
    /// </summary>
    public class ArenaTeamMemberPrepare : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_ArenaTeamMemberPrepare;
        
        public ulong m_id;
        public bool m_isPrepare;
		
		public static BaseMessage Create(BinaryReader s)
		{
			ArenaTeamMemberPrepare inst = new ArenaTeamMemberPrepare();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_ArenaTeamMemberPrepare;
		}

        /// <summary>
        /// Writes id then flag.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isPrepare);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Reads id then flag, matching Serialize.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_id = MessageSerializer.Read_UInt64(reader);
            m_isPrepare = MessageSerializer.Read_Boolean(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Empty client message identified only by its type.
    /// </summary>
    public class U2GS_ReadyArena : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReadyArena;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ReadyArena;
		}
		
		/// <summary>
		/// Returns 0 because nothing is written.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Empty client message; its type is the whole content.
    /// </summary>
    public class U2GS_StartArena : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_StartArena;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_StartArena;
		}
		
		/// <summary>
		/// Writes no bytes and returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			return (int)(writer.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Row whose two strings come first, so where m_id starts in the stream depends on the length
    /// of both names.
    /// </summary>
    public class ArenaRole : SerializeAble
    {
        public string m_servername = string.Empty;
        public string m_name = string.Empty;
        public ulong m_id;
        public byte m_camp;
		
		/// <summary>
		/// Order is server name, name, id, camp, and Deserialize follows the same sequence.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_UInt64(writer, m_id);
			MessageSerializer.Write_Byte(writer, m_camp);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Returns the bytes consumed, which vary with the two string lengths.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;

            m_servername = MessageSerializer.Read_String(reader);
            m_name = MessageSerializer.Read_String(reader);
			m_id = MessageSerializer.Read_UInt64(reader);
			m_camp = MessageSerializer.Read_Byte(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}	
    }

    /// <summary>
    /// Server message carrying a single 64-bit id.
    /// </summary>
    public class GS2U_ArenaRoleDead : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ArenaRoleDead;
        
        public ulong m_id;
		
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ArenaRoleDead inst = new GS2U_ArenaRoleDead();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ArenaRoleDead;
		}
		
		/// <summary>
		/// Reads only the id.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
			m_id = MessageSerializer.Read_UInt64(reader);

			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Per-player row in the arena battle result list.
    /// </summary>
    public class ArenaBattle : SerializeAble
    {
        public ulong m_id;
        public byte m_camp;

        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        /// <summary>
        /// One byte, so the kill count ranges from 0 to 255.
        /// </summary>
        public byte m_killnum;
        public ulong m_force;
        /// <summary>
        /// m_force and m_hurt are both 64-bit here.
        /// </summary>
        public ulong m_hurt;
        public uint m_arenaVal;

        /// <summary>
        /// Writes id, camp, the two strings, then kill count, force, hurt and arena value;
        /// Deserialize reads the same sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_camp);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_Byte(writer, m_killnum);
            MessageSerializer.Write_UInt64(writer, m_force);
            MessageSerializer.Write_UInt64(writer, m_hurt);
			MessageSerializer.Write_UInt32(writer, m_arenaVal);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Mirrors Serialize; the reads must keep the same order and widths for the list of rows to
		/// stay aligned.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;

            m_id = MessageSerializer.Read_UInt64(reader);
            m_camp = MessageSerializer.Read_Byte(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
            m_killnum = MessageSerializer.Read_Byte(reader);
            m_force = MessageSerializer.Read_UInt64(reader);
            m_hurt = MessageSerializer.Read_UInt64(reader);
			m_arenaVal = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}	
    }

    /// <summary>
    /// Server message holding a result byte followed by a list of ArenaBattle rows.
    /// </summary>
    public class GS2U_ArenaBattleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ArenaBattleList;

        public byte m_res;  // 0.胜 1.平 2.败
		
		/// <summary>
		/// Null until Deserialize assigns the list.
		/// </summary>
		public List<ArenaBattle> m_bList;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ArenaBattleList inst = new GS2U_ArenaBattleList();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ArenaBattleList;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
            // The result byte precedes the list, so it is read first.
            m_res = MessageSerializer.Read_Byte(reader);
			m_bList = MessageSerializer.ReadList_ArenaBattle(reader);

			return (int)(reader.BaseStream.Position - startPos);
		}
    }
    
    /// <summary>
    /// Client request whose whole payload is one type byte.
    /// </summary>
    public class U2GS_RequestCrosArenaRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestCrosArenaRanks;
		
		/// <summary>
		/// The values accepted here are not defined in this class.
		/// </summary>
		public byte m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestCrosArenaRanks;
        }
		
		/// <summary>
		/// Writes the single byte and returns 1 if the writer advances by one byte.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_type);

			return (int)(writer.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Cross-server arena rank row; force and arena value are 32-bit here.
    /// </summary>
    public class CrosArenaBattleRank : SerializeAble
    {
        public byte m_rankID;
        public uint m_career;
        public ulong m_roleID;

        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        public uint m_force;
        public uint m_arenaVal;
        public uint m_win;
        public uint m_fail;

        /// <summary>
        /// Writes rank byte, career, role id, two strings, then force, arena value, wins and
        /// losses.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_rankID);
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_UInt32(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            MessageSerializer.Write_UInt32(writer, m_win);
            MessageSerializer.Write_UInt32(writer, m_fail);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Reads fields in the same order as Serialize.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;

            m_rankID = MessageSerializer.Read_Byte(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
			m_force = MessageSerializer.Read_UInt32(reader);
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            m_win = MessageSerializer.Read_UInt32(reader);
            m_fail = MessageSerializer.Read_UInt32(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
    }
    
    /// <summary>
    /// Server message whose only payload is a list of CrosArenaBattleRank rows.
    /// </summary>
    public class GS2U_CrosArenaBattleRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrosArenaBattleRanks;
		
		public List<CrosArenaBattleRank> m_ranks;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CrosArenaBattleRanks inst = new GS2U_CrosArenaBattleRanks();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CrosArenaBattleRanks;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			// The list reader consumes the whole body.
			m_ranks = MessageSerializer.ReadList_CrosArenaBattleRank(reader);
			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Carries the same fields as CrosArenaBattleRank except that it has no leading rank byte and
    /// adds a trailing 64-bit m_time, so the two row types cannot parse each other's bytes.
    /// </summary>
    public class CrosArenaBattleHighRank : SerializeAble
    {
        public uint m_career;
        public ulong m_roleID;

        public string m_name = string.Empty;
        public string m_servername = string.Empty;
        public uint m_force;
        public uint m_arenaVal;
        public uint m_win;
        public uint m_fail;
        /// <summary>
        /// m_time is written last, after the win and loss counts.
        /// </summary>
        public ulong m_time;

        /// <summary>
        /// Starts with career, since this row has no rank byte.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            
            MessageSerializer.Write_UInt32(writer, m_career);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_String(writer, m_servername);
            MessageSerializer.Write_UInt32(writer, m_force);
            MessageSerializer.Write_UInt32(writer, m_arenaVal);
            MessageSerializer.Write_UInt32(writer, m_win);
            MessageSerializer.Write_UInt32(writer, m_fail);
			MessageSerializer.Write_UInt64(writer, m_time);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Mirrors Serialize, ending with the 64-bit time.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            
            m_career = MessageSerializer.Read_UInt32(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
            m_servername = MessageSerializer.Read_String(reader);
			m_force = MessageSerializer.Read_UInt32(reader);
            m_arenaVal = MessageSerializer.Read_UInt32(reader);
            m_win = MessageSerializer.Read_UInt32(reader);
            m_fail = MessageSerializer.Read_UInt32(reader);
			m_time = MessageSerializer.Read_UInt64(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Server message whose only payload is a list of CrosArenaBattleHighRank rows.
    /// </summary>
    public class GS2U_CrosArenaBattleHighRanks : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CrosArenaBattleHighRanks;
		
		public List<CrosArenaBattleHighRank> m_ranks;

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CrosArenaBattleHighRanks inst = new GS2U_CrosArenaBattleHighRanks();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CrosArenaBattleHighRanks;
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			// Assigns the list produced by the list reader; the field is null before this call.
			m_ranks = MessageSerializer.ReadList_CrosArenaBattleHighRank(reader);
			return (int)(reader.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Two-way message whose whole payload is one boolean.
    /// </summary>
    public class CrosArenaMatch : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_CrosArenaMatch;
        
        public bool m_isMatch;

        public static BaseMessage Create(BinaryReader s)
		{
			CrosArenaMatch inst = new CrosArenaMatch();
			inst.Deserialize(s);
			return (BaseMessage)inst;
		}
		
		public override MessageType GetId()
		{
			return MessageType.MSG_CrosArenaMatch;
		}

        /// <summary>
        /// Writes only the flag.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
			MessageSerializer.Write_Boolean(writer, m_isMatch);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
		
		/// <summary>
		/// Reads only the flag, matching Serialize.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			
            m_isMatch = MessageSerializer.Read_Boolean(reader);
			
			return (int)(reader.BaseStream.Position - startPos);
		}
    }
    
    /// <summary>
    /// Client message sending one 16-bit id.
    /// </summary>
    public class U2GS_AngelInvestment : BaseMessage
    {
        /// <summary>
        /// A ushort, so ids range from 0 to 65535; declaring it before ID has no effect on the
        /// wire.
        /// </summary>
        public ushort m_id;

        public const MessageType ID = MessageType.MSG_U2GS_AngelInvestment;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AngelInvestment;
		}
		
		/// <summary>
		/// Writes only m_id.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
            MessageSerializer.Write_UInt16(writer, m_id);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Client message with the same one-ushort layout as U2GS_AngelInvestment but a different
    /// message type.
    /// </summary>
    public class U2GS_AngelInvestmentGet : BaseMessage
    {
        public ushort m_id;

        public const MessageType ID = MessageType.MSG_U2GS_AngelInvestmentGet;
		
		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AngelInvestmentGet;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			
            MessageSerializer.Write_UInt16(writer, m_id);
			
			return (int)(writer.BaseStream.Position - startPos);
		}
    }

    /// <summary>
    /// Entry row for the AngelInvestment list: a flag, a count byte and an id.
    /// </summary>
    public class AngelInvestmentData : SerializeAble
    {
        public bool m_isCanGet;
        /// <summary>
        /// One byte, so it holds 0 to 255.
        /// </summary>
        public byte m_leftNumber;
        public ushort m_id;
        
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            
            // Order is flag, count, id, and Deserialize reads them in the same order.
            MessageSerializer.Write_Boolean(writer, m_isCanGet);
            MessageSerializer.Write_Byte(writer, m_leftNumber);
            MessageSerializer.Write_UInt16(writer, m_id);
            
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            
            m_isCanGet = MessageSerializer.Read_Boolean(reader);
            m_leftNumber = MessageSerializer.Read_Byte(reader);
            m_id = MessageSerializer.Read_UInt16(reader);
            
            return (int)(reader.BaseStream.Position - startPos);
        }
	}

    /// <summary>
    /// Server message whose only payload is a list of AngelInvestmentData rows.
    /// </summary>
    public class GS2U_AngelInvestmentList : BaseMessage
    {
        public List<AngelInvestmentData> m_lists;

        public const MessageType ID = MessageType.MSG_GS2U_AngelInvestmentList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AngelInvestmentList inst = new GS2U_AngelInvestmentList();
            inst.Deserialize(s);
            
            return (BaseMessage)inst;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AngelInvestmentList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            
            // The list reader consumes the entire body; m_lists is null until this runs.
            m_lists = MessageSerializer.ReadList_AngelInvestmentData(reader);
            
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
