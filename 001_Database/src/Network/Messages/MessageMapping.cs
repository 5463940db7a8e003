/*
 * Defines fixed-layout binary messages, each a set of fields that MessageSerializer writes to a
 * BinaryWriter or fills from a BinaryReader in a fixed field order. Types that override only
 * Serialize are built and sent from this side. Types with a static Create and a Deserialize
 * override are rebuilt from incoming bytes, and the U2GS2U types do both. Each message type pairs
 * a const ID with a GetId override that returns the same MessageType value, so code holding only a
 * BaseMessage can tell which concrete layout it has. GivingFurniTrue and MD5 derive from
 * SerializeAble instead and have no ID; MD5 is the element type of the m_idi_listPic lists.
 */
using System.IO;
using Network.Messages;


namespace Network.Messages {
    /// <summary>
    /// Built only from incoming bytes: it has Create and Deserialize but no Serialize override, so
    /// it must read a boolean and then a byte in exactly the order the sender wrote them.
    /// </summary>
    public class GS2U_ExtendAreaResult_Sync : BaseMessage {
        public bool m_isSuccuss;
        public byte m_extendLevel;
        /// <summary>
        /// Same value that GetId returns. Because it is const, it can be used where no instance
        /// exists, such as a switch label or a lookup key, while GetId serves code that holds only
        /// a BaseMessage reference.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_ExtendAreaResult_Sync;
        /// <summary>
        /// Factory with the shape BinaryReader in, BaseMessage out, so every incoming type can be
        /// built through one signature. It constructs a fresh instance, lets Deserialize consume
        /// this message's fields from the reader's current position and discards the returned byte
        /// count, which leaves the reader just past the last field read.
        /// </summary>
        public static BaseMessage Create(BinaryReader s) {
            // The instance is returned typed as BaseMessage, so a caller that needs m_isSuccuss or
            // m_extendLevel has to cast back to GS2U_ExtendAreaResult_Sync.
            GS2U_ExtendAreaResult_Sync _temp_ = new GS2U_ExtendAreaResult_Sync();
            _temp_.Deserialize(s);
            return _temp_;
        }
        /// <summary>
        /// Overridden on each message type so the type tag comes from the instance itself. It must
        /// stay equal to ID, because the two are written here as separate literals.
        /// </summary>
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_ExtendAreaResult_Sync;
        }
        /// <summary>
        /// Reads the fields in wire order and returns how far the reads advanced the underlying
        /// stream. The measure reads BaseStream.Position, and on a Stream that cannot seek, reading
        /// Position throws NotSupportedException, so the reader must wrap a seekable stream.
        /// </summary>
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSuccuss = MessageSerializer.Read_Boolean(reader);
            m_extendLevel = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent only. The declaration order (greetings, home ID, area type) differs from the order
    /// Serialize writes (home ID, area type, greetings). The receiver follows Serialize, so
    /// reordering these fields changes nothing on the wire, but reordering the Write calls does.
    /// </summary>
    public class U2GS_SetGreetings : BaseMessage {
        /// <summary>
        /// Starts as string.Empty rather than null, so a message sent without setting it still
        /// hands Write_String a real string.
        /// </summary>
        public string m_greetings = string.Empty;
        public ulong m_homeID;
        public byte m_areaType;
        public const MessageType ID = MessageType.MSG_U2GS_SetGreetings;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_SetGreetings;
        }
        /// <summary>
        /// Writes at the writer's current position and returns the bytes written. The count comes
        /// from BaseStream.Position before and after, as in the Deserialize methods, so it likewise
        /// needs a seekable stream.
        /// </summary>
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            MessageSerializer.Write_String(writer, m_greetings);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decoded counterpart that carries a success flag and then a string. The string has variable
    /// length, so the count returned by Deserialize differs from message to message.
    /// </summary>
    public class GS2U_SetGreetingsResult_Sync : BaseMessage {
        public bool m_isSuccuss;
        public string m_greetings = string.Empty;
        public const MessageType ID = MessageType.MSG_GS2U_SetGreetingsResult_Sync;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_SetGreetingsResult_Sync _temp_ = new GS2U_SetGreetingsResult_Sync();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_SetGreetingsResult_Sync;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSuccuss = MessageSerializer.Read_Boolean(reader);
            // Replaces the string.Empty default with whatever Read_String yields, so after Create
            // the field reflects the wire and not the initializer.
            m_greetings = MessageSerializer.Read_String(reader);
            // Worked example: if the stream sits at 100 before the flag and at 117 after the
            // string, the method returns 117 - 100 = 17, covering both fields together; the long
            // difference is narrowed to int.
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request with two 64-bit ids on either side of an area byte. m_homeID and m_uid share a
    /// type, so swapping them in code still compiles but changes what the receiver gets in each
    /// slot.
    /// </summary>
    public class U2GS_DelSenceTheFurniTrue : BaseMessage {
        public ulong m_homeID;
        public byte m_areaType;
        public ulong m_uid;
        public const MessageType ID = MessageType.MSG_U2GS_DelSenceTheFurniTrue;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_DelSenceTheFurniTrue;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            // Written last, after the area byte; the receiver has to read home ID, area byte and
            // uid in this order.
            MessageSerializer.Write_UInt64(writer, m_uid);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Reply decoded as a success flag followed by a 64-bit m_uid, which has the same name and type
    /// as the m_uid that U2GS_DelSenceTheFurniTrue sends.
    /// </summary>
    public class GS2U_DelSenceTheFurniTrueResult : BaseMessage {
        public bool m_isSucc;
        public ulong m_uid;
        public const MessageType ID = MessageType.MSG_GS2U_DelSenceTheFurniTrueResult;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_DelSenceTheFurniTrueResult _temp_ = new GS2U_DelSenceTheFurniTrueResult();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_DelSenceTheFurniTrueResult;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSucc = MessageSerializer.Read_Boolean(reader);
            m_uid = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request whose layout ends in two lists. The scalar fields come first (home ID, area
    /// byte, two ushort ids), then the two HomeLayoutInfo lists, add before change.
    /// </summary>
    public class U2GS_SaveFurniTrueScheme : BaseMessage {
        public ulong m_homeID;
        public byte m_areaType;
        public ushort m_change_wallID;
        public ushort m_chang_floorID;
        /// <summary>
        /// Neither list has an initializer, so both are null on a new instance and reach
        /// WriteList_HomeLayoutInfo as they stand unless the caller assigns them before Serialize.
        /// </summary>
        public System.Collections.Generic.List<HomeLayoutInfo> m_add_furnitrueData;
        public System.Collections.Generic.List<HomeLayoutInfo> m_change_furnitrueData;
        public const MessageType ID = MessageType.MSG_U2GS_SaveFurniTrueScheme;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_SaveFurniTrueScheme;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            MessageSerializer.Write_UInt16(writer, m_change_wallID);
            MessageSerializer.Write_UInt16(writer, m_chang_floorID);
            // The two lists are written back to back with the same element type, so their order
            // (add, then change) is the only thing that tells the receiver which is which.
            MessageSerializer.WriteList_HomeLayoutInfo(writer, m_add_furnitrueData);
            MessageSerializer.WriteList_HomeLayoutInfo(writer, m_change_furnitrueData);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decoded reply with the same wall id, floor id and two lists as U2GS_SaveFurniTrueScheme, in
    /// the same relative order. They are preceded by a success flag, and the home ID and area byte
    /// are not included.
    /// </summary>
    public class GS2U_SaveFurniTrueResult_Sync : BaseMessage {
        public bool m_isSucc;
        public ushort m_change_wallID;
        public ushort m_chang_floorID;
        public System.Collections.Generic.List<HomeLayoutInfo> m_add_furnitrueData;
        public System.Collections.Generic.List<HomeLayoutInfo> m_change_furnitrueData;
        public const MessageType ID = MessageType.MSG_GS2U_SaveFurniTrueResult_Sync;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_SaveFurniTrueResult_Sync _temp_ = new GS2U_SaveFurniTrueResult_Sync();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_SaveFurniTrueResult_Sync;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSucc = MessageSerializer.Read_Boolean(reader);
            m_change_wallID = MessageSerializer.Read_UInt16(reader);
            m_chang_floorID = MessageSerializer.Read_UInt16(reader);
            // The add list must be read before the change list to stay aligned with the writer;
            // swapping these two reads would still succeed but would exchange the lists' contents.
            m_add_furnitrueData = MessageSerializer.ReadList_HomeLayoutInfo(reader);
            m_change_furnitrueData = MessageSerializer.ReadList_HomeLayoutInfo(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request made of just the home ID and area byte, the same leading pair that opens
    /// several other requests here.
    /// </summary>
    public class U2GS_LoadFurniTrueScheme : BaseMessage {
        public ulong m_homeID;
        public byte m_areaType;
        public const MessageType ID = MessageType.MSG_U2GS_LoadFurniTrueScheme;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_LoadFurniTrueScheme;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Reply carrying only a success flag. Deserialize consumes a single boolean and nothing more,
    /// so any bytes after it are left in the stream.
    /// </summary>
    public class GS2U_LoadFurniTrueResult_Sync : BaseMessage {
        public bool m_isSucc;
        public const MessageType ID = MessageType.MSG_GS2U_LoadFurniTrueResult_Sync;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_LoadFurniTrueResult_Sync _temp_ = new GS2U_LoadFurniTrueResult_Sync();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_LoadFurniTrueResult_Sync;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSucc = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// A serializable pair of ushort values that carries no MessageType of its own and has no
    /// Create. Unlike the one-way message types, it implements both Serialize and Deserialize: item
    /// id is written before count and read back in the same order.
    /// </summary>
    public class GivingFurniTrue : SerializeAble {
        public ushort m_itemID;
        public ushort m_num;
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_num);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_itemID = MessageSerializer.Read_UInt16(reader);
            m_num = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request that writes m_itemID and m_num inline as two ushorts rather than embedding a
    /// GivingFurniTrue, and places m_partherRoleID ahead of the home ID and area byte.
    /// </summary>
    public class U2GS_GivingFurniTrueForPartner : BaseMessage {
        public ulong m_partherRoleID;
        public ulong m_homeID;
        public byte m_areaType;
        public ushort m_itemID;
        public ushort m_num;
        public const MessageType ID = MessageType.MSG_U2GS_GivingFurniTrueForPartner;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_GivingFurniTrueForPartner;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            // Written first, so this layout opens with a role id where several other requests open
            // with the home ID; a reader cannot assume a shared prefix across message types.
            MessageSerializer.Write_UInt64(writer, m_partherRoleID);
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            MessageSerializer.Write_UInt16(writer, m_itemID);
            MessageSerializer.Write_UInt16(writer, m_num);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decoded reply that repeats a success flag and an m_itemID/m_num pair, read as item id and
    /// then count.
    /// </summary>
    public class GS2U_GivingFurniTrueForPartnerResult : BaseMessage {
        public bool m_isSucc;
        public ushort m_itemID;
        public ushort m_num;
        public const MessageType ID = MessageType.MSG_GS2U_GivingFurniTrueForPartnerResult;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_GivingFurniTrueForPartnerResult _temp_ = new GS2U_GivingFurniTrueForPartnerResult();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_GivingFurniTrueForPartnerResult;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSucc = MessageSerializer.Read_Boolean(reader);
            m_itemID = MessageSerializer.Read_UInt16(reader);
            m_num = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request that ends in a boolean after the home ID and area byte.
    /// </summary>
    public class U2GS_ChangedecorateModel : BaseMessage {
        public ulong m_homeID;
        public byte m_areaType;
        public bool m_isDecorate;
        public const MessageType ID = MessageType.MSG_U2GS_ChangedecorateModel;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_ChangedecorateModel;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            MessageSerializer.Write_Boolean(writer, m_isDecorate);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Reply of a single success flag, the same shape as GS2U_LoadFurniTrueResult_Sync; only the
    /// MessageType tells the two classes apart.
    /// </summary>
    public class GS2U_ChangedecorateModelResult : BaseMessage {
        public bool m_isSucc;
        public const MessageType ID = MessageType.MSG_GS2U_ChangedecorateModelResult;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_ChangedecorateModelResult _temp_ = new GS2U_ChangedecorateModelResult();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_ChangedecorateModelResult;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isSucc = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request in which m_isUp is the last field written, after the 64-bit m_itemUID.
    /// </summary>
    public class U2GS_UseFurnitrue : BaseMessage {
        public ulong m_homeID;
        public byte m_areaType;
        public ulong m_itemUID;
        public bool m_isUp;
        public const MessageType ID = MessageType.MSG_U2GS_UseFurnitrue;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_UseFurnitrue;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_homeID);
            MessageSerializer.Write_Byte(writer, m_areaType);
            MessageSerializer.Write_UInt64(writer, m_itemUID);
            MessageSerializer.Write_Boolean(writer, m_isUp);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decoded reply whose order differs from the request: m_isUp comes first, then a role id, the
    /// item uid and a seat byte. The two layouts therefore cannot share field-writing code, even
    /// though both carry m_isUp and m_itemUID.
    /// </summary>
    public class GS2U_UseFurnitrueResult : BaseMessage {
        public bool m_isUp;
        public ulong m_roleID;
        public ulong m_itemUID;
        public byte m_seatID;
        public const MessageType ID = MessageType.MSG_GS2U_UseFurnitrueResult;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_UseFurnitrueResult _temp_ = new GS2U_UseFurnitrueResult();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_UseFurnitrueResult;
        }
        /// <summary>
        /// Reads a boolean, two 64-bit ids and a byte. Swapping the two UInt64 reads would still
        /// succeed but would put the role id into m_itemUID.
        /// </summary>
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_isUp = MessageSerializer.Read_Boolean(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_itemUID = MessageSerializer.Read_UInt64(reader);
            m_seatID = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Wraps a single byte list and implements both directions. It has no MessageType and is used
    /// here only as the list element read by ReadList_MD5.
    /// </summary>
    public class MD5 : SerializeAble {
        public System.Collections.Generic.List<byte> m_md5;
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            // The whole payload is the list as WriteList_Byte encodes it. m_md5 has no
            // initializer, so on a new instance it is null unless the caller assigns it.
            MessageSerializer.WriteList_Byte(writer, m_md5);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_md5 = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent request made of one 64-bit id; the decoded GS2U_Identity_Ack also opens with an m_id of
    /// the same type.
    /// </summary>
    public class U2GS_Identity_Request : BaseMessage {
        public ulong m_id;
        public const MessageType ID = MessageType.MSG_U2GS_Identity_Request;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_Identity_Request;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Largest decoded layout here: scalars with two strings among them, then three lists at the
    /// end, all read by one Deserialize in a fixed sequence. Its m_idi_* fields have the same names
    /// and types as the fields carried by the U2GS2U_IdentityEdit* messages and the tag and picture
    /// acks.
    /// </summary>
    public class GS2U_Identity_Ack : BaseMessage {
        public ulong m_id;
        public ulong m_code;
        public string m_name = string.Empty;
        public ushort m_level;
        public uint m_career;
        public byte m_race;
        public byte m_sex;
        public byte m_vipLv;
        public uint m_like;
        public uint m_charm;
        public bool m_isGiveLike;
        public string m_familyName = string.Empty;
        public byte m_idi_age;
        public byte m_idi_birthmonth;
        public byte m_idi_birthday;
        public byte m_idi_zodiac;
        public byte m_idi_bloodType;
        public byte m_idi_hometown1;
        public byte m_idi_hometown2;
        public byte m_idi_location1;
        public byte m_idi_location2;
        public string m_idi_sign = string.Empty;
        /// <summary>
        /// The three lists have no initializer and stay null until Deserialize assigns them, so an
        /// instance not built through Create has null lists.
        /// </summary>
        public System.Collections.Generic.List<byte> m_idi_face;
        public System.Collections.Generic.List<byte> m_idi_listTag;
        public System.Collections.Generic.List<MD5> m_idi_listPic;
        public const MessageType ID = MessageType.MSG_GS2U_Identity_Ack;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_Identity_Ack _temp_ = new GS2U_Identity_Ack();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_Identity_Ack;
        }
        /// <summary>
        /// The order is the contract: adding, removing or moving any Read call shifts every field
        /// after it. Since many of the later fields are single bytes, a misaligned read may yield
        /// wrong values without raising an error.
        /// </summary>
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_code = MessageSerializer.Read_UInt64(reader);
            // m_name, and later m_familyName, have variable length, so the offset of every field
            // after them depends on the strings' contents.
            m_name = MessageSerializer.Read_String(reader);
            m_level = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_UInt32(reader);
            m_race = MessageSerializer.Read_Byte(reader);
            m_sex = MessageSerializer.Read_Byte(reader);
            m_vipLv = MessageSerializer.Read_Byte(reader);
            m_like = MessageSerializer.Read_UInt32(reader);
            m_charm = MessageSerializer.Read_UInt32(reader);
            m_isGiveLike = MessageSerializer.Read_Boolean(reader);
            m_familyName = MessageSerializer.Read_String(reader);
            // The nine m_idi_* bytes from age through location2 arrive contiguously in this order.
            // The edit messages below carry the same bytes grouped as age, birth month and day,
            // zodiac, blood type, the hometown pair and the location pair.
            m_idi_age = MessageSerializer.Read_Byte(reader);
            m_idi_birthmonth = MessageSerializer.Read_Byte(reader);
            m_idi_birthday = MessageSerializer.Read_Byte(reader);
            m_idi_zodiac = MessageSerializer.Read_Byte(reader);
            m_idi_bloodType = MessageSerializer.Read_Byte(reader);
            m_idi_hometown1 = MessageSerializer.Read_Byte(reader);
            m_idi_hometown2 = MessageSerializer.Read_Byte(reader);
            m_idi_location1 = MessageSerializer.Read_Byte(reader);
            m_idi_location2 = MessageSerializer.Read_Byte(reader);
            m_idi_sign = MessageSerializer.Read_String(reader);
            m_idi_face = MessageSerializer.ReadList_Byte(reader);
            m_idi_listTag = MessageSerializer.ReadList_Byte(reader);
            // Last read, decoded element by element through ReadList_MD5. The returned count
            // covers everything from m_id through this list.
            m_idi_listPic = MessageSerializer.ReadList_MD5(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// The U2GS2U types implement Create, Serialize and Deserialize, so one class both sends an
    /// edit and decodes one. Both methods here handle the same single byte, so a value written and
    /// then read back through one stream comes out unchanged.
    /// </summary>
    public class U2GS2U_IdentityEditAge : BaseMessage {
        public byte m_idi_age;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditAge;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditAge _temp_ = new U2GS2U_IdentityEditAge();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditAge;
        }
        /// <summary>
        /// Serialize and Deserialize handle the same field list in the same order; keeping the two
        /// methods in step is what makes the round trip hold.
        /// </summary>
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_age);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_age = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Two bytes, month first and then day. Serialize and Deserialize both use that order, which
    /// matches the order these fields take inside GS2U_Identity_Ack.
    /// </summary>
    public class U2GS2U_IdentityEditBirth : BaseMessage {
        public byte m_idi_birthmonth;
        public byte m_idi_birthday;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditBirth;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditBirth _temp_ = new U2GS2U_IdentityEditBirth();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditBirth;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_birthmonth);
            MessageSerializer.Write_Byte(writer, m_idi_birthday);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_birthmonth = MessageSerializer.Read_Byte(reader);
            m_idi_birthday = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Single-byte edit with the same shape as U2GS2U_IdentityEditAge; only the MessageType tells
    /// them apart.
    /// </summary>
    public class U2GS2U_IdentityEditZodiac : BaseMessage {
        public byte m_idi_zodiac;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditZodiac;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditZodiac _temp_ = new U2GS2U_IdentityEditZodiac();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditZodiac;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_zodiac);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_zodiac = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// The same single-byte shape again. The ID is what distinguishes these classes, because their
    /// payload layouts are identical.
    /// </summary>
    public class U2GS2U_IdentityEditBloodType : BaseMessage {
        public byte m_idi_bloodType;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditBloodType;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditBloodType _temp_ = new U2GS2U_IdentityEditBloodType();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditBloodType;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_bloodType);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_bloodType = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// A two-byte pair written and read as hometown1 then hometown2. Changing the order in only one
    /// of the two methods would swap the values after a round trip.
    /// </summary>
    public class U2GS2U_IdentityEditHometown : BaseMessage {
        public byte m_idi_hometown1;
        public byte m_idi_hometown2;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditHometown;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditHometown _temp_ = new U2GS2U_IdentityEditHometown();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditHometown;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_hometown1);
            MessageSerializer.Write_Byte(writer, m_idi_hometown2);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_hometown1 = MessageSerializer.Read_Byte(reader);
            m_idi_hometown2 = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Same two-byte pattern as the hometown edit, with location1 before location2.
    /// </summary>
    public class U2GS2U_IdentityEditLocation : BaseMessage {
        public byte m_idi_location1;
        public byte m_idi_location2;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditLocation;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditLocation _temp_ = new U2GS2U_IdentityEditLocation();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditLocation;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_location1);
            MessageSerializer.Write_Byte(writer, m_idi_location2);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_location1 = MessageSerializer.Read_Byte(reader);
            m_idi_location2 = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// The payload is just a byte list. m_idi_face starts null, so Serialize on a fresh instance
    /// passes null to WriteList_Byte unless the caller assigns the list first.
    /// </summary>
    public class U2GS2U_IdentityEditFace : BaseMessage {
        public System.Collections.Generic.List<byte> m_idi_face;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditFace;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditFace _temp_ = new U2GS2U_IdentityEditFace();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditFace;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.WriteList_Byte(writer, m_idi_face);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_face = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// A string edit whose m_idi_sign defaults to string.Empty, so Serialize on a fresh instance
    /// never hands Write_String a null.
    /// </summary>
    public class U2GS2U_IdentityEditSign : BaseMessage {
        public string m_idi_sign = string.Empty;
        public const MessageType ID = MessageType.MSG_U2GS2U_IdentityEditSign;
        public static BaseMessage Create(BinaryReader s) {
            U2GS2U_IdentityEditSign _temp_ = new U2GS2U_IdentityEditSign();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_U2GS2U_IdentityEditSign;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_idi_sign);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_sign = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sent only, and it carries a whole byte list, whereas the delete request below carries one
    /// byte. GS2U_IdentityEditTag_Ack decodes a list of the same shape.
    /// </summary>
    public class U2GS_IdentityEditTagAdd_Request : BaseMessage {
        public System.Collections.Generic.List<byte> m_idi_listTag;
        public const MessageType ID = MessageType.MSG_U2GS_IdentityEditTagAdd_Request;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_IdentityEditTagAdd_Request;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.WriteList_Byte(writer, m_idi_listTag);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Sends a single tag byte rather than a list.
    /// </summary>
    public class U2GS_IdentityEditTagDel_Request : BaseMessage {
        public byte m_idi_tag;
        public const MessageType ID = MessageType.MSG_U2GS_IdentityEditTagDel_Request;
        public override MessageType GetId() {
            return MessageType.MSG_U2GS_IdentityEditTagDel_Request;
        }
        public override int Serialize(BinaryWriter writer) {
            long _pos_test_ = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_idi_tag);
            return (int)(writer.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decodes one byte list into m_idi_listTag, which has the same name and type as the list in
    /// GS2U_Identity_Ack.
    /// </summary>
    public class GS2U_IdentityEditTag_Ack : BaseMessage {
        public System.Collections.Generic.List<byte> m_idi_listTag;
        public const MessageType ID = MessageType.MSG_GS2U_IdentityEditTag_Ack;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_IdentityEditTag_Ack _temp_ = new GS2U_IdentityEditTag_Ack();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_IdentityEditTag_Ack;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_listTag = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decodes a list of MD5 elements through ReadList_MD5, the same call GS2U_Identity_Ack uses
    /// for its m_idi_listPic.
    /// </summary>
    public class GS2U_IdentityEditPic_Ack : BaseMessage {
        public System.Collections.Generic.List<MD5> m_idi_listPic;
        public const MessageType ID = MessageType.MSG_GS2U_IdentityEditPic_Ack;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_IdentityEditPic_Ack _temp_ = new GS2U_IdentityEditPic_Ack();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_IdentityEditPic_Ack;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_idi_listPic = MessageSerializer.ReadList_MD5(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
    /// <summary>
    /// Decoded message of two role ids followed by two uint values. Each pair shares a type, so
    /// only the read order keeps m_roleID apart from m_tarRoleID and m_valueUpdate apart from
    /// m_valueNew.
    /// </summary>
    public class GS2U_IdentityLike_Sync : BaseMessage {
        public ulong m_roleID;
        public ulong m_tarRoleID;
        public uint m_valueUpdate;
        public uint m_valueNew;
        public const MessageType ID = MessageType.MSG_GS2U_IdentityLike_Sync;
        public static BaseMessage Create(BinaryReader s) {
            GS2U_IdentityLike_Sync _temp_ = new GS2U_IdentityLike_Sync();
            _temp_.Deserialize(s);
            return _temp_;
        }
        public override MessageType GetId() {
            return MessageType.MSG_GS2U_IdentityLike_Sync;
        }
        public override int Deserialize(BinaryReader reader) {
            long _pos_test_ = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_tarRoleID = MessageSerializer.Read_UInt64(reader);
            m_valueUpdate = MessageSerializer.Read_UInt32(reader);
            // Final read; the returned count spans both ids and both values.
            m_valueNew = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - _pos_test_);
        }
    }
}
