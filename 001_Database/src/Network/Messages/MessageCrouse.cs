/*
 * Declares the binary wire messages for friend, cross-server friend, god-weapon and guild
 * exchanges, each class holding one message's fields and the code that turns them into bytes or
 * back. Classes prefixed U2GS only override Serialize, so they are built and written on this side;
 * classes prefixed GS2U only override Deserialize and add a static Create, so they are only read
 * here. Every field is written or read through MessageSerializer in declaration order, and that
 * order is the whole wire layout, with no tags or lengths per field. Each Serialize or Deserialize
 * returns how far the stream position moved, which is the message's byte size.
 */
namespace Network.Messages
{
	using System;
	using System.IO;
	
	/// <summary>
	/// Inbound message carrying one voice chunk between two players. The chunk bytes travel in
	/// m_data, and m_count and m_index sit next to it in the layout. Only Deserialize is
	/// overridden, so this side never writes it.
	/// </summary>
	public class GS2U_Friend2FormalChatVoice_AckR : BaseMessage
	{
	    /// <summary>
	    /// Same value GetId returns, exposed as a constant so dispatch code can name the type
	    /// without an instance. Keep the two in step when renaming an enum member.
	    /// </summary>
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2FormalChatVoice_AckR;
	    public UInt64 m_senderID;
		public UInt64 m_receiverID;
		public UInt32 m_time;
		public float m_duration;
		public byte m_count;
		public byte m_index;
		/// <summary>
		/// Left null until Deserialize assigns whatever MessageSerializer.ReadList_Byte returns.
		/// </summary>
		public System.Collections.Generic.List<byte> m_data;
		public byte m_relation;
		
	    /// <summary>
	    /// Factory that takes a reader already positioned at this message's body. It allocates an
	    /// instance, fills it in place and returns it typed as BaseMessage. The byte count from
	    /// Deserialize is discarded here, so a caller that needs the size must call Deserialize
	    /// itself.
	    /// </summary>
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2FormalChatVoice_AckR msg = new GS2U_Friend2FormalChatVoice_AckR();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2FormalChatVoice_AckR;
	    }
	    /// <summary>
	    /// Reads fields in exactly the order the sender wrote them. Swapping two reads of different
	    /// widths shifts every later field and yields wrong values rather than an error.
	    /// </summary>
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        // Captured before any read so the return value covers only this message's bytes.
	        // BaseStream.Position requires a seekable stream and throws NotSupportedException
	        // otherwise.
	        long startPos = reader.BaseStream.Position;
	        
			m_senderID = MessageSerializer.Read_UInt64(reader);
			m_receiverID = MessageSerializer.Read_UInt64(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
			m_duration = MessageSerializer.Read_Single(reader);
			m_count = MessageSerializer.Read_Byte(reader);
			m_index = MessageSerializer.Read_Byte(reader);
			// A variable-length list sits between fixed-size fields, so where m_relation starts
			// depends on how many bytes this list read consumes.
			m_data = MessageSerializer.ReadList_Byte(reader);
			m_relation = MessageSerializer.Read_Byte(reader);
			
	        long endPos = reader.BaseStream.Position;
	        // Example: if Position is 40 before and 71 after, the method returns 31. The cast to
	        // int assumes one message never spans more than int.MaxValue bytes.
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request holding a single UInt64 id.
	/// </summary>
	public class U2GS_Friend2ForLook_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2ForLook_Request;
	    public UInt64 m_id;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2ForLook_Request;
	    }
	    /// <summary>
	    /// Writes m_id and reports the bytes written as the change in writer position. An
	    /// unassigned m_id is written as 0.
	    /// </summary>
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_id);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply with one player's id, name and several numeric fields, read in declaration
	/// order.
	/// </summary>
	public class GS2U_Friend2ForLook_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2ForLook_Ack;
	    public UInt64 m_id;
		/// <summary>
		/// Starts as string.Empty only until Deserialize replaces it with Read_String's result.
		/// </summary>
		public string m_name = string.Empty;
		public byte m_relation;
		public UInt32 m_like;
		public bool m_isGiveLike;
		public UInt16 m_level;
		public UInt32 m_charm;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2ForLook_Ack msg = new GS2U_Friend2ForLook_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2ForLook_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_id = MessageSerializer.Read_UInt64(reader);
			// A string has no fixed width, so the byte offsets of m_relation and the fields after
			// it move with the name's encoded length.
			m_name = MessageSerializer.Read_String(reader);
			m_relation = MessageSerializer.Read_Byte(reader);
			m_like = MessageSerializer.Read_UInt32(reader);
			m_isGiveLike = MessageSerializer.Read_Boolean(reader);
			m_level = MessageSerializer.Read_UInt16(reader);
			m_charm = MessageSerializer.Read_UInt32(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request carrying one UInt64 id, laid out the same as the other single-id requests
	/// here but sent with its own message type.
	/// </summary>
	public class U2GS_Friend2WantChat_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2WantChat_Request;
	    public UInt64 m_id;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2WantChat_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_id);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply combining one Friend2InfoBase record, several scalar fields and a list of
	/// Friend2InfoFormal records.
	/// </summary>
	public class GS2U_Friend2WantChat_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2WantChat_Ack;
	    public UInt64 m_id;
		/// <summary>
		/// Read as a whole nested record by MessageSerializer.Read_Friend2InfoBase, so its byte
		/// length depends on that record's own layout.
		/// </summary>
		public Friend2InfoBase m_info;
		public byte m_relation;
		public UInt16 m_count;
		public bool m_hasAP;
		public byte m_page;
		public System.Collections.Generic.List<Friend2InfoFormal> m_listInfo;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2WantChat_Ack msg = new GS2U_Friend2WantChat_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2WantChat_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_id = MessageSerializer.Read_UInt64(reader);
			// The nested record must be read completely before m_relation, because the reader
			// moves on from wherever it stops.
			m_info = MessageSerializer.Read_Friend2InfoBase(reader);
			m_relation = MessageSerializer.Read_Byte(reader);
			m_count = MessageSerializer.Read_UInt16(reader);
			m_hasAP = MessageSerializer.Read_Boolean(reader);
			m_page = MessageSerializer.Read_Byte(reader);
			// The list is last in the body, so its length does not affect the offset of any other
			// field here.
			m_listInfo = MessageSerializer.ReadList_Friend2InfoFormal(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with a single byte page number, written as one Write_Byte call.
	/// </summary>
	public class U2GS_Friend2FormalForMarriage_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2FormalForMarriage_Request;
	    public byte m_page;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2FormalForMarriage_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_Byte(writer, m_page);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with the same trailing layout as the end of GS2U_Friend2WantChat_Ack:
	/// m_count, m_hasAP, m_page, then the Friend2InfoFormal list.
	/// </summary>
	public class GS2U_Friend2FormalForMarriage_Sync : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2FormalForMarriage_Sync;
	    public UInt16 m_count;
		public bool m_hasAP;
		public byte m_page;
		public System.Collections.Generic.List<Friend2InfoFormal> m_listInfo;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2FormalForMarriage_Sync msg = new GS2U_Friend2FormalForMarriage_Sync();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2FormalForMarriage_Sync;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_count = MessageSerializer.Read_UInt16(reader);
			m_hasAP = MessageSerializer.Read_Boolean(reader);
			m_page = MessageSerializer.Read_Byte(reader);
			m_listInfo = MessageSerializer.ReadList_Friend2InfoFormal(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Record nested inside the cross-server messages below, both written and read here. Serialize
	/// and Deserialize must list the fields in the same order with the same types, or a round trip
	/// through this class misreads every field after the first mismatch.
	/// </summary>
	public class Friend2InfoCross : SerializeAble
	{
	    public UInt64 m_id;
		public string m_name = string.Empty;
		public string m_server = string.Empty;
		public UInt16 m_level;
		public UInt32 m_career;
		public byte m_race;
		public byte m_sex;
		public int m_head;
		/// <summary>
		/// Not initialised here, so it stays null on a new instance until assigned. Serialize hands
		/// this reference to WriteList_Byte unchanged.
		/// </summary>
		public System.Collections.Generic.List<byte> m_face;
		public UInt32 m_timeRelation;
		public UInt32 m_timeLastOnline;
		public UInt32 m_timeLastInteractive;
		public byte m_whereis;
		
	    /// <summary>
	    /// Writes thirteen fields in declaration order. Two strings and a byte list sit among the
	    /// fixed-size fields, so the result varies with their lengths. Example: if the writer
	    /// starts at Position 0 and ends at 95, the method returns 95.
	    /// </summary>
	    public override int Serialize(System.IO.BinaryWriter writer)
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
			// Written between m_head and m_timeRelation; Deserialize reads it at the same point so
			// the three UInt32 fields after it line up.
			MessageSerializer.WriteList_Byte(writer, m_face);
			MessageSerializer.Write_UInt32(writer, m_timeRelation);
			MessageSerializer.Write_UInt32(writer, m_timeLastOnline);
			MessageSerializer.Write_UInt32(writer, m_timeLastInteractive);
			MessageSerializer.Write_Byte(writer, m_whereis);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	    /// <summary>
	    /// Mirror of Serialize. Any field added to one method has to be added to the other at the
	    /// same position.
	    /// </summary>
	    public override int Deserialize(System.IO.BinaryReader reader)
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
			m_timeRelation = MessageSerializer.Read_UInt32(reader);
			m_timeLastOnline = MessageSerializer.Read_UInt32(reader);
			m_timeLastInteractive = MessageSerializer.Read_UInt32(reader);
			m_whereis = MessageSerializer.Read_Byte(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message carrying two Friend2InfoCross lists, each read through MessageSerializer.
	/// </summary>
	public class GS2U_Friend2CrossInit_Sync : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossInit_Sync;
	    public System.Collections.Generic.List<Friend2InfoCross> m_listCross;
		public System.Collections.Generic.List<Friend2InfoCross> m_listApply;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossInit_Sync msg = new GS2U_Friend2CrossInit_Sync();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossInit_Sync;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			// The first list is read in full before the second begins, so the two cannot be
			// swapped without the sender swapping them too.
			m_listCross = MessageSerializer.ReadList_Friend2InfoCross(reader);
			m_listApply = MessageSerializer.ReadList_Friend2InfoCross(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with one byte m_type. GS2U_Friend2CrossAll_Sync starts with a byte m_type
	/// as well.
	/// </summary>
	public class U2GS_Friend2CrossAll_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2CrossAll_Request;
	    public byte m_type;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2CrossAll_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_Byte(writer, m_type);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply: a type byte followed by one list of Friend2InfoCross records.
	/// </summary>
	public class GS2U_Friend2CrossAll_Sync : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossAll_Sync;
	    public byte m_type;
		public System.Collections.Generic.List<Friend2InfoCross> m_listAll;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossAll_Sync msg = new GS2U_Friend2CrossAll_Sync();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossAll_Sync;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			// The type byte comes first, so it can be read before the list that follows it.
			m_type = MessageSerializer.Read_Byte(reader);
			m_listAll = MessageSerializer.ReadList_Friend2InfoCross(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request naming one player by UInt64 id.
	/// </summary>
	public class U2GS_Friend2CrossAdd_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2CrossAdd_Request;
	    public UInt64 m_id;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2CrossAdd_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_id);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with one Friend2InfoCross record followed by a list of UInt64 ids.
	/// </summary>
	public class GS2U_Friend2CrossAdd_Sync : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossAdd_Sync;
	    public Friend2InfoCross m_info;
		/// <summary>
		/// Left null until Deserialize assigns the result of ReadList_UInt64.
		/// </summary>
		public System.Collections.Generic.List<UInt64> m_listDel;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossAdd_Sync msg = new GS2U_Friend2CrossAdd_Sync();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossAdd_Sync;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			// The nested record is read first; the list begins at the byte where that record's
			// read stops.
			m_info = MessageSerializer.Read_Friend2InfoCross(reader);
			m_listDel = MessageSerializer.ReadList_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request pairing a UInt64 id with a bool flag, written in that order.
	/// </summary>
	public class U2GS_Friend2CrossAdd2_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2CrossAdd2_Request;
	    public UInt64 m_id;
		public bool m_isAgreed;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2CrossAdd2_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_id);
			// The flag follows the id, so the receiver reads it at the offset right after the
			// UInt64.
			MessageSerializer.Write_Boolean(writer, m_isAgreed);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with a UInt32 m_reason and a list of UInt64 ids, read in that order.
	/// </summary>
	public class GS2U_Friend2CrossAdd2Failed_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossAdd2Failed_Ack;
	    public UInt32 m_reason;
		public System.Collections.Generic.List<UInt64> m_listDel;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossAdd2Failed_Ack msg = new GS2U_Friend2CrossAdd2Failed_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossAdd2Failed_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_reason = MessageSerializer.Read_UInt32(reader);
			m_listDel = MessageSerializer.ReadList_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message whose body is exactly one Friend2InfoCross record, so its size equals that
	/// record's encoded size.
	/// </summary>
	public class GS2U_Friend2CrossAdd2_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossAdd2_Ack;
	    public Friend2InfoCross m_info;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossAdd2_Ack msg = new GS2U_Friend2CrossAdd2_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossAdd2_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_info = MessageSerializer.Read_Friend2InfoCross(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request carrying one UInt64 id.
	/// </summary>
	public class U2GS_Friend2CrossDel_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Friend2CrossDel_Request;
	    public UInt64 m_id;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Friend2CrossDel_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_id);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply with the id and one bool flag.
	/// </summary>
	public class GS2U_Friend2CrossDel_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Friend2CrossDel_Ack;
	    public UInt64 m_id;
		public bool m_isFix;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Friend2CrossDel_Ack msg = new GS2U_Friend2CrossDel_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Friend2CrossDel_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_id = MessageSerializer.Read_UInt64(reader);
			m_isFix = MessageSerializer.Read_Boolean(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Small record used as the element type of GS2U_InitGodWeapon's list, both written and read
	/// here. Its three fields have fixed types, so every element has the same encoded shape.
	/// Serialize and Deserialize share the field order, which the list layout depends on.
	/// </summary>
	public class GodWeaponInfo : SerializeAble
	{
	    public byte m_weaponID;
		public UInt16 m_weaponLevel;
		public UInt16 m_skillLevel;
		
	    /// <summary>
	    /// Example: with writer Position 10 before the three writes and 15 after, the method
	    /// returns 5.
	    /// </summary>
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_Byte(writer, m_weaponID);
			MessageSerializer.Write_UInt16(writer, m_weaponLevel);
			MessageSerializer.Write_UInt16(writer, m_skillLevel);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_weaponID = MessageSerializer.Read_Byte(reader);
			m_weaponLevel = MessageSerializer.Read_UInt16(reader);
			m_skillLevel = MessageSerializer.Read_UInt16(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message whose body is one GodWeaponInfo list.
	/// </summary>
	public class GS2U_InitGodWeapon : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_InitGodWeapon;
	    public System.Collections.Generic.List<GodWeaponInfo> m_infos;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_InitGodWeapon msg = new GS2U_InitGodWeapon();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_InitGodWeapon;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			// MessageSerializer reads the list; each element follows GodWeaponInfo's own field
			// order.
			m_infos = MessageSerializer.ReadList_GodWeaponInfo(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with just a byte weapon id.
	/// </summary>
	public class U2GS_LevelUpGodWeapon : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_LevelUpGodWeapon;
	    public byte m_weaponID;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_LevelUpGodWeapon;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_Byte(writer, m_weaponID);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound result with the weapon id, its level, a UInt32 m_exp and a UInt16 m_wakeSkillLv,
	/// read in that order.
	/// </summary>
	public class GS2U_LevelUpGodWeaponResult : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_LevelUpGodWeaponResult;
	    public byte m_weaponID;
		public UInt16 m_weaponLevel;
		public UInt32 m_exp;
		public UInt16 m_wakeSkillLv;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_LevelUpGodWeaponResult msg = new GS2U_LevelUpGodWeaponResult();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_LevelUpGodWeaponResult;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_weaponID = MessageSerializer.Read_Byte(reader);
			m_weaponLevel = MessageSerializer.Read_UInt16(reader);
			m_exp = MessageSerializer.Read_UInt32(reader);
			m_wakeSkillLv = MessageSerializer.Read_UInt16(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request carrying the same single byte weapon id as U2GS_LevelUpGodWeapon, under a
	/// different message type.
	/// </summary>
	public class U2GS_LevelUpGodWeaponSkill : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_LevelUpGodWeaponSkill;
	    public byte m_weaponID;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_LevelUpGodWeaponSkill;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_Byte(writer, m_weaponID);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound result with the weapon id and a UInt16 skill level.
	/// </summary>
	public class GS2U_LevelUpGodWeaponSkillResult : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_LevelUpGodWeaponSkillResult;
	    public byte m_weaponID;
		public UInt16 m_skillLevel;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_LevelUpGodWeaponSkillResult msg = new GS2U_LevelUpGodWeaponSkillResult();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_LevelUpGodWeaponSkillResult;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_weaponID = MessageSerializer.Read_Byte(reader);
			m_skillLevel = MessageSerializer.Read_UInt16(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with one UInt64 guild id.
	/// </summary>
	public class U2GS_Guild_FastJoin_Get_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Guild_FastJoin_Get_Request;
	    public UInt64 m_guildID;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Guild_FastJoin_Get_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_guildID);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply with the guild id and a UInt64 m_force, read in that order.
	/// </summary>
	public class GS2U_Guild_FastJoin_Get_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Guild_FastJoin_Get_Ack;
	    public UInt64 m_guildID;
		public UInt64 m_force;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Guild_FastJoin_Get_Ack msg = new GS2U_Guild_FastJoin_Get_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Guild_FastJoin_Get_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_force = MessageSerializer.Read_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request writing the guild id and then m_force, the same two fields and order as
	/// GS2U_Guild_FastJoin_Set_Ack reads.
	/// </summary>
	public class U2GS_Guild_FastJoin_Set_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Guild_FastJoin_Set_Request;
	    public UInt64 m_guildID;
		public UInt64 m_force;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Guild_FastJoin_Set_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_UInt64(writer, m_force);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply whose layout matches GS2U_Guild_FastJoin_Get_Ack: two UInt64 fields, guild id
	/// first.
	/// </summary>
	public class GS2U_Guild_FastJoin_Set_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Guild_FastJoin_Set_Ack;
	    public UInt64 m_guildID;
		public UInt64 m_force;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Guild_FastJoin_Set_Ack msg = new GS2U_Guild_FastJoin_Set_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Guild_FastJoin_Set_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_force = MessageSerializer.Read_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with no fields; the message type alone carries its meaning.
	/// </summary>
	public class U2GS_Guild_FastJoin_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_Guild_FastJoin_Request;
	    
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_Guild_FastJoin_Request;
	    }
	    /// <summary>
	    /// No fields are written, so start and end positions are equal and the method returns 0.
	    /// </summary>
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with a single UInt64 guild id.
	/// </summary>
	public class GS2U_Guild_FastJoin_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_Guild_FastJoin_Ack;
	    public UInt64 m_guildID;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_Guild_FastJoin_Ack msg = new GS2U_Guild_FastJoin_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_Guild_FastJoin_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_guildID = MessageSerializer.Read_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with no fields, like U2GS_Guild_FastJoin_Request.
	/// </summary>
	public class U2GS_OneKeyRecruit_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_OneKeyRecruit_Request;
	    
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_OneKeyRecruit_Request;
	    }
	    /// <summary>
	    /// Nothing is written here, so the body is empty and the returned size is 0.
	    /// </summary>
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound reply with two UInt32 values, m_cd then m_ret.
	/// </summary>
	public class GS2U_OneKeyRecruit_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_OneKeyRecruit_Ack;
	    public UInt32 m_cd;
		public UInt32 m_ret;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_OneKeyRecruit_Ack msg = new GS2U_OneKeyRecruit_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_OneKeyRecruit_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_cd = MessageSerializer.Read_UInt32(reader);
			m_ret = MessageSerializer.Read_UInt32(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with a guild id and a UInt64 m_cancelID, read in that order.
	/// </summary>
	public class GS2U_RequestJoinGuild_Ack : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_RequestJoinGuild_Ack;
	    public UInt64 m_guildID;
		public UInt64 m_cancelID;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_RequestJoinGuild_Ack msg = new GS2U_RequestJoinGuild_Ack();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_RequestJoinGuild_Ack;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_guildID = MessageSerializer.Read_UInt64(reader);
			m_cancelID = MessageSerializer.Read_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Inbound message with only a guild id.
	/// </summary>
	public class GS2U_JoinGuild_Sync : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_GS2U_JoinGuild_Sync;
	    public UInt64 m_guildID;
		
	    public static BaseMessage Create(System.IO.BinaryReader s)
	    {
	        GS2U_JoinGuild_Sync msg = new GS2U_JoinGuild_Sync();
	        msg.Deserialize(s);
	        return msg;
	    }
	    public override MessageType GetId()
	    {
            return MessageType.MSG_GS2U_JoinGuild_Sync;
	    }
	    public override int Deserialize(System.IO.BinaryReader reader)
	    {
	        long startPos = reader.BaseStream.Position;
	        
			m_guildID = MessageSerializer.Read_UInt64(reader);
			
	        long endPos = reader.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request with a single UInt64 guild id.
	/// </summary>
	public class U2GS_RequestGuildInfo_Request : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_RequestGuildInfo_Request;
	    public UInt64 m_guildID;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_RequestGuildInfo_Request;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			MessageSerializer.Write_UInt64(writer, m_guildID);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
	/// <summary>
	/// Outbound request carrying one string, so its size depends on the string's encoded length.
	/// </summary>
	public class U2GS_ChangeGuildName : BaseMessage
	{
	    public const MessageType ID = MessageType.MSG_U2GS_ChangeGuildName;
	    /// <summary>
	    /// Defaults to string.Empty, so a fresh instance hands Write_String a non-null string
	    /// unless a caller assigns null.
	    /// </summary>
	    public string m_newGuildName = string.Empty;
		
	    public override MessageType GetId()
	    {
	        return MessageType.MSG_U2GS_ChangeGuildName;
	    }
	    public override int Serialize(System.IO.BinaryWriter writer)
	    {
	        long startPos = writer.BaseStream.Position;
	        
			// The only field, so the byte count returned equals whatever Write_String writes for
			// this string.
			MessageSerializer.Write_String(writer, m_newGuildName);
			
	        long endPos = writer.BaseStream.Position;
	        return (int)(endPos - startPos);
	    }
	}
}
