/*
 * Defines the binary messages and record types that travel between the game server and the user
 * side, each as a class whose fields are written or read in a fixed order through
 * MessageSerializer helpers. Classes that override only Deserialize come with a static Create
 * factory that builds an empty instance and fills it from a BinaryReader. Classes that override
 * only Serialize are written and never read here, and a few override both. Every Serialize and
 * Deserialize returns how many bytes it moved the stream, measured from BaseStream.Position before
 * and after. The index-value records and LookInfoPet derive from SerializeAble and appear as list
 * elements or nested records inside messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Network.Messages
{
    /// <summary>
    /// Overrides Deserialize and not Serialize, so in this code it is only read. The fields are
    /// declared in the same order Deserialize reads them, which makes checking against the wire
    /// layout a top-to-bottom comparison.
    /// </summary>
    public class GS2U_LookInfoPlayer:BaseMessage
    {
        /// <summary>
        /// Holds the same MessageType that GetId returns. The two must stay equal, or code that
        /// matches on the constant and code that calls GetId would disagree about which message
        /// this is.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_LookInfoPlayer;
        public ulong m_code;
        public ulong m_roleID;
        public System.String m_name = string.Empty;
        public float m_x;
        public float m_y;
        public sbyte m_race;
        public uint m_career;
        public sbyte m_sex;
        public sbyte m_camp;
        public System.Int32 m_head;
        public float m_move_speed;
        public System.Int16 m_level;
        public byte m_hp_per;
        public ushort m_petID;
        public ulong m_otherCode;
        public System.String m_servername = string.Empty;
        public string m_myServerName = string.Empty;
        public bool m_isInCross;
        public byte m_pkMode;
        /// <summary>
        /// The list and list-subclass fields have no initializer, so they are null on a new
        /// instance until Deserialize assigns them the results of the ReadList helpers.
        /// </summary>
        public System.Collections.Generic.List<System.UInt64> m_pet_list;
        public PosInfo_List m_move_list;
        public BuffBaseInfo_List m_buffs;
        public System.Collections.Generic.List<visibleEquip> m_visible_equips;
        public List<refineLevel> m_refine_levels;
        
        /// <summary>
        /// Has the shape BaseMessage Create(BinaryReader): it makes an empty instance, fills it
        /// from the reader's current position, and drops the byte count Deserialize returns. The
        /// reader is left just past this message's last field.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LookInfoPlayer v=new GS2U_LookInfoPlayer();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_LookInfoPlayer;}
        /// <summary>
        /// The fields are read back to back with no tags or lengths between them, so the order of
        /// these calls is the wire layout. Swapping two reads, or inserting one in the middle,
        /// shifts every later field. The result is the distance advanced: for example, Position 20
        /// before and 97 after returns 77. The stream must support reading Position.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_roleID=MessageSerializer.Read_UInt64(reader);
      m_name=MessageSerializer.Read_String(reader);
      m_x=MessageSerializer.Read_Single(reader);
      m_y=MessageSerializer.Read_Single(reader);
      m_race=MessageSerializer.Read_SByte(reader);
      m_career=MessageSerializer.Read_UInt32(reader);
      m_sex=MessageSerializer.Read_SByte(reader);
      m_camp=MessageSerializer.Read_SByte(reader);
      m_head=MessageSerializer.Read_Int32(reader);
      m_move_speed=MessageSerializer.Read_Single(reader);
      m_level=MessageSerializer.Read_Int16(reader);
      m_hp_per=MessageSerializer.Read_Byte(reader);
      m_petID=MessageSerializer.Read_UInt16(reader);
      m_otherCode=MessageSerializer.Read_UInt64(reader);
      m_servername=MessageSerializer.Read_String(reader);
      m_myServerName=MessageSerializer.Read_String(reader);
      m_isInCross=MessageSerializer.Read_Boolean(reader);
      m_pkMode=MessageSerializer.Read_Byte(reader);
      // The scalar fields end here, and five lists follow one after another, each with its own
      // helper. Each helper has to consume exactly its own list's bytes so that the next one
      // starts in the right place.
      m_pet_list=MessageSerializer.ReadList_UInt64(reader);
      m_move_list=MessageSerializer.ReadList_PosInfo(reader);
      m_buffs=MessageSerializer.ReadList_BuffBaseInfo(reader);
      m_visible_equips=MessageSerializer.ReadList_visibleEquip(reader);
      m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
            // The long difference is narrowed to int. That matches the int return type that every
            // Serialize and Deserialize in this file uses.
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Pairs a ushort m_index with an Int32 value. Serialize and Deserialize handle the same two
    /// fields in the same order, index first, so bytes written by one read back through the other.
    /// </summary>
    public class PropInt:SerializeAble
    {
        public ushort m_index;
        public System.Int32 m_value;
        /// <summary>
        /// The count is measured from the stream, not added up from field sizes, so it stays
        /// correct even if a Write_ helper changes how many bytes it emits. Example: starting at 40
        /// and ending at 46 returns 6.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_index);
      MessageSerializer.Write_Int32(writer, m_value);
            return (int)(writer.BaseStream.Position - before);
        }
         
        /// <summary>
        /// Mirrors Serialize: reads the index, then the value, and returns the same kind of
        /// measured byte count.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_index=MessageSerializer.Read_UInt16(reader);
      m_value=MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Adds nothing to List&lt;PropInt&gt; except a named type and two constructors. The capacity
    /// overload only pre-sizes storage; Count still starts at zero.
    /// </summary>
    public class PropInt_List:List<PropInt>
    {
        public PropInt_List(int capacity) : base(capacity)
        {
        }

        public PropInt_List()
        {
        }
    }
    /// <summary>
    /// Same index-then-value layout as PropInt, but the value is a UInt64. The two records are told
    /// apart only by the list they sit in, not by anything in their bytes.
    /// </summary>
    public class PropInt64:SerializeAble
    {
        public ushort m_index;
        public System.UInt64 m_value;
        /// <summary>
        /// The index is written before the value, matching the read order in Deserialize below.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_index);
      MessageSerializer.Write_UInt64(writer, m_value);
            return (int)(writer.BaseStream.Position - before);
        }
         
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_index=MessageSerializer.Read_UInt16(reader);
      m_value=MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// A named List&lt;PropInt64&gt; with the same two constructors as PropInt_List. The capacity
    /// argument sets only the initial storage.
    /// </summary>
    public class PropInt64_List:List<PropInt64>
    {
        public PropInt64_List(int capacity) : base(capacity)
        {
        }

        public PropInt64_List()
        {
        }
    }
    /// <summary>
    /// Same index-then-value layout as the other Prop records, with a Single value read and written
    /// by the Single helpers.
    /// </summary>
    public class PropFloat:SerializeAble
    {
        public ushort m_index;
        public System.Single m_value;
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_index);
      MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - before);
        }
         
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_index=MessageSerializer.Read_UInt16(reader);
      m_value=MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// A named List&lt;PropFloat&gt;. The capacity constructor pre-sizes storage without adding
    /// elements.
    /// </summary>
    public class PropFloat_List:List<PropFloat>
    {
        public PropFloat_List(int capacity) : base(capacity)
        {
        }

        public PropFloat_List()
        {
        }
    }
    /// <summary>
    /// String-valued counterpart of the Prop records. Unlike the other three, it has no matching
    /// _List class, so GS2U_PropSync keeps these in a plain List&lt;PropString&gt;.
    /// </summary>
    public class PropString:SerializeAble
    {
        public ushort m_index;
        /// <summary>
        /// Starts as string.Empty, so a PropString serialized before m_value is assigned writes an
        /// empty string instead of handing Write_String a null.
        /// </summary>
        public System.String m_value = string.Empty;
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_index);
      MessageSerializer.Write_String(writer, m_value);
            return (int)(writer.BaseStream.Position - before);
        }
         
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_index=MessageSerializer.Read_UInt16(reader);
      m_value=MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// A ulong m_code followed by four lists of index-value records, one list per value type. Which
    /// list an entry arrives in is the only thing that says how to interpret its m_index and value.
    /// </summary>
    public class GS2U_PropSync:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PropSync;
        public ulong m_code;
        public PropInt_List m_ints;
        public PropInt64_List m_int64s;
        public PropFloat_List m_floats;
        public System.Collections.Generic.List<PropString> m_strs;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PropSync v=new GS2U_PropSync();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_PropSync;}
        /// <summary>
        /// The lists are read in the order int, Int64, float, string, and the sender must write
        /// them in that same order. A value of one type cannot move to another list without
        /// changing both ends.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_ints=MessageSerializer.ReadList_PropInt(reader);
      m_int64s=MessageSerializer.ReadList_PropInt64(reader);
      m_floats=MessageSerializer.ReadList_PropFloat(reader);
      m_strs=MessageSerializer.ReadList_PropString(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Read-only message with two parts: m_code, then a whole visibleEquip read by
    /// Read_visibleEquip.
    /// </summary>
    public class GS2U_BroadcastVisibleEquipOn:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastVisibleEquipOn;
        public ulong m_code;
        public visibleEquip m_equip;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastVisibleEquipOn v=new GS2U_BroadcastVisibleEquipOn();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_BroadcastVisibleEquipOn;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_equip=MessageSerializer.Read_visibleEquip(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Counterpart to the Equip-On message, but it carries only m_code and a uint m_type, not a
    /// visibleEquip record, so its layout is fixed at a ulong plus a uint.
    /// </summary>
    public class GS2U_BroadcastVisibleEquipOff:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastVisibleEquipOff;
        public ulong m_code;
        public uint m_type;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastVisibleEquipOff v=new GS2U_BroadcastVisibleEquipOff();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_BroadcastVisibleEquipOff;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
            m_type=MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Two ulongs followed by an sbyte m_opreate, which holds values from -128 to 127. The reads
    /// happen in exactly that order.
    /// </summary>
    public class GS2U_HateInfo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HateInfo;
        public ulong m_code;
        public ulong m_hateCode;
        public sbyte m_opreate;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HateInfo v = new GS2U_HateInfo();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() { return MessageType.MSG_GS2U_HateInfo; }
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_hateCode = MessageSerializer.Read_UInt64(reader);
            m_opreate = MessageSerializer.Read_SByte(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Carries one PosInfo read by Read_PosInfo. GS2U_MoveInfo, by contrast, carries a PosInfo_List
    /// through the list helper.
    /// </summary>
    public class GS2U_TransferNewPos:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TransferNewPos;
        public ulong m_code;
        public PosInfo m_pos;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TransferNewPos v=new GS2U_TransferNewPos();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_TransferNewPos;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_pos=MessageSerializer.Read_PosInfo(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Overrides only Serialize, so in this code it is only written. Its layout is ulong, two
    /// floats, then a PosInfo list, the same order GS2U_MoveInfo reads.
    /// </summary>
    public class U2GS_MoveTo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_MoveTo;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        /// <summary>
        /// Has no default value and stays null until the caller assigns it before Serialize.
        /// </summary>
        public PosInfo_List m_posInfos;
        public override MessageType GetId() {return MessageType.MSG_U2GS_MoveTo;}
        /// <summary>
        /// Writes m_code, m_posX, m_posY, then the list, and returns the bytes written from the
        /// position difference.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
      MessageSerializer.Write_Single(writer, m_posX);
      MessageSerializer.Write_Single(writer, m_posY);
      MessageSerializer.WriteList_PosInfo(writer, m_posInfos);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Write-only message with the layout ulong plus two floats. GS2U_StopMove reads those same
    /// three fields in the same order.
    /// </summary>
    public class U2GS_StopMove:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_StopMove;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        public override MessageType GetId() {return MessageType.MSG_U2GS_StopMove;}
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
      MessageSerializer.Write_Single(writer, m_posX);
      MessageSerializer.Write_Single(writer, m_posY);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Read-only message with three fields: a ulong m_code, then two Single coordinates read in x,
    /// y order.
    /// </summary>
    public class GS2U_ShiftTo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ShiftTo;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ShiftTo v=new GS2U_ShiftTo();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_ShiftTo;}
        /// <summary>
        /// Reads m_code before the two coordinates. Reading them in another order would swap the
        /// bytes between fields.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_posX=MessageSerializer.Read_Single(reader);
      m_posY=MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Same three-field layout as U2GS_StopMove, but only read here, through Create and
    /// Deserialize.
    /// </summary>
    public class GS2U_StopMove:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_StopMove;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_StopMove v=new GS2U_StopMove();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_StopMove;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_posX=MessageSerializer.Read_Single(reader);
      m_posY=MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Mirrors U2GS_MoveTo's layout on the read side: ulong, two floats, then a PosInfo_List
    /// assigned from ReadList_PosInfo.
    /// </summary>
    public class GS2U_MoveInfo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MoveInfo;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        public PosInfo_List m_posInfos;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MoveInfo v=new GS2U_MoveInfo();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_MoveInfo;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_posX=MessageSerializer.Read_Single(reader);
      m_posY=MessageSerializer.Read_Single(reader);
      m_posInfos=MessageSerializer.ReadList_PosInfo(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Writes only two floats and has no m_code. GS2U_DashTo starts with a ulong m_code, so the two
    /// layouts are not interchangeable even though their field names overlap.
    /// </summary>
    public class U2GS_DashTo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DashTo;
        public float m_posX;
        public float m_posY;
        public override MessageType GetId() {return MessageType.MSG_U2GS_DashTo;}
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_Single(writer, m_posX);
      MessageSerializer.Write_Single(writer, m_posY);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Read-only message with the layout ulong m_code, m_posX, m_posY, read in that order.
    /// </summary>
    public class GS2U_DashTo:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DashTo;
        public ulong m_code;
        public float m_posX;
        public float m_posY;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DashTo v=new GS2U_DashTo();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_DashTo;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_posX=MessageSerializer.Read_Single(reader);
      m_posY=MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Overrides both Serialize and Deserialize over the same four fields in the same order
    /// (m_mapId, m_lineID, m_x, m_y). Writing an instance and reading the bytes back therefore
    /// gives equal field values.
    /// </summary>
    public class Any_ChangeMap:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_Any_ChangeMap;
        public uint m_mapId;
        public uint m_lineID;
        public float m_x;
        public float m_y;
        
        public static BaseMessage Create(BinaryReader s)
        {
            Any_ChangeMap v=new Any_ChangeMap();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_Any_ChangeMap;}
        /// <summary>
        /// Two UInt32 values, then two Singles. Deserialize below must keep this exact sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapId);
      MessageSerializer.Write_UInt32(writer, m_lineID);
      MessageSerializer.Write_Single(writer, m_x);
      MessageSerializer.Write_Single(writer, m_y);
            return (int)(writer.BaseStream.Position - before);
        }
        /// <summary>
        /// The reverse of Serialize, read by Create as well. Its returned count equals what
        /// Serialize returned for the same values, as long as each Read_ helper consumes what its
        /// Write_ partner produced.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_mapId=MessageSerializer.Read_UInt32(reader);
      m_lineID=MessageSerializer.Read_UInt32(reader);
      m_x=MessageSerializer.Read_Single(reader);
      m_y=MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// This class, U2GS_TransferMap and U2GS_DigTransferMap share one layout, a uint m_mapId
    /// followed by a string. Only their MessageType tells them apart.
    /// </summary>
    public class C2S_ChangeMap:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_C2S_ChangeMap;
        public uint m_mapId;
        /// <summary>
        /// Defaults to string.Empty, so a caller that sets only m_mapId still passes a non-null
        /// string to Write_String.
        /// </summary>
        public string m_waypointName = string.Empty;
        public override MessageType GetId() {return MessageType.MSG_C2S_ChangeMap;}
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapId);
            MessageSerializer.Write_String(writer, m_waypointName);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Same uint-then-string layout as C2S_ChangeMap. It differs from it only in the ID constant
    /// and the value GetId returns.
    /// </summary>
    public class U2GS_TransferMap:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TransferMap;
        public uint m_mapId;
        public string m_waypointName = string.Empty;
        public override MessageType GetId() {return MessageType.MSG_U2GS_TransferMap;}
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapId);
            MessageSerializer.Write_String(writer, m_waypointName);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Third message with the uint-then-string layout. Its MessageType is the only thing that
    /// separates it from the other two.
    /// </summary>
    public class U2GS_DigTransferMap:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DigTransferMap;
        public uint m_mapId;
        public string m_waypointName = string.Empty;
        public override MessageType GetId() {return MessageType.MSG_U2GS_DigTransferMap;}
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_mapId);
            MessageSerializer.Write_String(writer, m_waypointName);
            return (int)(writer.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Overrides both directions over a ulong m_code and a byte m_reason, so m_reason is limited to
    /// 0 through 255.
    /// </summary>
    public class Any_PlayerLogout:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_Any_PlayerLogout;
        public ulong m_code;
        public byte m_reason;
        
        public static BaseMessage Create(BinaryReader s)
        {
            Any_PlayerLogout v=new Any_PlayerLogout();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_Any_PlayerLogout;}
        /// <summary>
        /// Writes the code first and the reason second. Deserialize reads them in that same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
      MessageSerializer.Write_Byte(writer, m_reason);
            return (int)(writer.BaseStream.Position - before);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_reason=MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Carries m_code and a single byte m_hpPC, so that value can only be 0 through 255. It has the
    /// same width as m_hp_per in GS2U_LookInfoPlayer.
    /// </summary>
    public class GS2U_BroadcastPlayerHpPC:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastPlayerHpPC;
        public ulong m_code;
        public byte m_hpPC;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastPlayerHpPC v=new GS2U_BroadcastPlayerHpPC();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_BroadcastPlayerHpPC;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_hpPC=MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Carries m_code and a uint m_hp, a four-byte-wide value, in contrast to the byte carried by
    /// GS2U_BroadcastPlayerHpPC.
    /// </summary>
    public class GS2U_PlayerHp:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerHp;
        public ulong m_code;
        public uint m_hp;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerHp v=new GS2U_PlayerHp();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_PlayerHp;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_hp=MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Reads a single uint and, unlike GS2U_PlayerHp, has no m_code field before it.
    /// </summary>
    public class GS2U_PlayerSp:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerSp;
        public uint m_sp;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerSp v=new GS2U_PlayerSp();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_PlayerSp;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_sp=MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// One uint m_phys with no m_code, laid out the same as GS2U_PlayerSp and GS2U_PlayerCour.
    /// </summary>
    public class GS2U_PlayerPhys:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerPhys;
        public uint m_phys;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerPhys v=new GS2U_PlayerPhys();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_PlayerPhys;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_phys=MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// One uint m_cour and nothing else. Only its MessageType separates it from the other
    /// single-uint messages above.
    /// </summary>
    public class GS2U_PlayerCour:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerCour;
        public uint m_cour;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerCour v=new GS2U_PlayerCour();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_PlayerCour;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_cour=MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// Its whole body is one List&lt;LookInfoMonster&gt; assigned from ReadList_LookInfoMonster. It
    /// stays null on an instance that was never deserialized.
    /// </summary>
    public class GS2U_MonsterList:BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MonsterList;
        public List<LookInfoMonster> m_monster_list;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MonsterList v=new GS2U_MonsterList();
            v.Deserialize(s);
            return v;
        }
        public override MessageType GetId() {return MessageType.MSG_GS2U_MonsterList;}
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_monster_list=MessageSerializer.ReadList_LookInfoMonster(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
    /// <summary>
    /// A record with both directions: fifteen scalar fields, then a buff list, which m_buffs holds.
    /// </summary>
    public class LookInfoPet:SerializeAble
    {
        public ulong m_code;
        public uint m_id;
        /// <summary>
        /// Starts as string.Empty, so serializing an instance whose name was never set writes an
        /// empty string.
        /// </summary>
        public string m_name = string.Empty;
        public ushort m_level;
        public ulong m_playerCode;
        public float m_x;
        public float m_y;
        public float m_targetX;
        public float m_targetY;
        public float m_move_speed;
        public byte m_hp_per;
        public sbyte m_status;
        public sbyte m_camp;
        public byte m_pkMode;
        public byte m_rawLvl;
        /// <summary>
        /// Has no initializer and stays null until Deserialize runs or a caller assigns it before
        /// Serialize.
        /// </summary>
        public BuffBaseInfo_List m_buffs;
        
        /// <summary>
        /// Writes the fifteen scalars in declaration order and the buff list last. A field added
        /// here has to go into Deserialize at the same position, or every field after it misreads.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long before = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_code);
      MessageSerializer.Write_UInt32(writer, m_id);
      MessageSerializer.Write_String(writer, m_name);
      MessageSerializer.Write_UInt16(writer, m_level);
      MessageSerializer.Write_UInt64(writer, m_playerCode);
      MessageSerializer.Write_Single(writer, m_x);
      MessageSerializer.Write_Single(writer, m_y);
      MessageSerializer.Write_Single(writer, m_targetX);
      MessageSerializer.Write_Single(writer, m_targetY);
      MessageSerializer.Write_Single(writer, m_move_speed);
      MessageSerializer.Write_Byte(writer, m_hp_per);
      MessageSerializer.Write_SByte(writer, m_status);
      MessageSerializer.Write_SByte(writer, m_camp);
      MessageSerializer.Write_Byte(writer, m_pkMode);
      MessageSerializer.Write_Byte(writer, m_rawLvl);
      MessageSerializer.WriteList_BuffBaseInfo(writer, m_buffs);
            return (int)(writer.BaseStream.Position - before);
        }
         
        /// <summary>
        /// Reads back in exactly the order Serialize writes. The returned count equals Serialize's
        /// result for the same data, as long as each Read_ helper consumes what its Write_ partner
        /// produced.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long before = reader.BaseStream.Position;
            m_code=MessageSerializer.Read_UInt64(reader);
      m_id=MessageSerializer.Read_UInt32(reader);
      m_name=MessageSerializer.Read_String(reader);
      m_level=MessageSerializer.Read_UInt16(reader);
      m_playerCode=MessageSerializer.Read_UInt64(reader);
      m_x=MessageSerializer.Read_Single(reader);
      m_y=MessageSerializer.Read_Single(reader);
      m_targetX=MessageSerializer.Read_Single(reader);
      m_targetY=MessageSerializer.Read_Single(reader);
      m_move_speed=MessageSerializer.Read_Single(reader);
      m_hp_per=MessageSerializer.Read_Byte(reader);
      m_status=MessageSerializer.Read_SByte(reader);
      m_camp=MessageSerializer.Read_SByte(reader);
      m_pkMode=MessageSerializer.Read_Byte(reader);
      m_rawLvl=MessageSerializer.Read_Byte(reader);
      m_buffs=MessageSerializer.ReadList_BuffBaseInfo(reader);
            return (int)(reader.BaseStream.Position - before);
        }
    }
}
