/*
 * Defines the friend-system packets exchanged between client and game server; each class maps its
 * public fields to a fixed binary layout through MessageSerializer. The U2GS classes only write
 * themselves. The GS2U and GS2u classes only read, and each is built by a static Create that makes
 * an empty instance and calls Deserialize on the given reader. Friend2InfoFormal is the one
 * payload here that both writes and reads, and the formal-list sync reads a list of it. Every
 * Serialize or Deserialize notes the stream position first and returns how far it moved, so the
 * order of calls inside each method is the wire contract with the server.
 */
namespace Network.Messages
{
    //////////////////////////////////////////////////////////////////////////
    //send package class
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 前端和后端的好友Class
    /// 加载前端显示信息
    /// </summary>
    public class Friend2InfoFormal : SerializeAble
    {
        /// <summary>
        /// Written and read first, ahead of closeness and the four flags. Deserialize assigns
        /// whatever Read_Friend2InfoBase returns to this field; it does not fill in an existing
        /// object.
        /// </summary>
        public Friend2InfoBase m_base;
        public uint m_closeness;
        /// <summary>
        /// The four AP flags go on the wire in the order of the Write and Read calls below, not in
        /// declaration order. Reordering these fields is harmless, but reordering those calls
        /// changes the layout.
        /// </summary>
        public bool m_isGiveAP;
        public bool m_isGainAP;
        public bool m_isBeGiveAP;
        public bool m_isBeGainAP;

        /// <summary>
        /// Writes the nested base record, then closeness, then the four flags, and returns the
        /// bytes appended. If the stream stood at 10 before and 31 after, it returns 21. Reading
        /// BaseStream.Position needs a stream that supports seeking, such as a MemoryStream; a
        /// stream that cannot seek throws NotSupportedException here.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;

            // The base record is written by its own serializer, so its length depends on what
            // Write_Friend2InfoBase emits. The closeness that follows starts right after it.
            MessageSerializer.Write_Friend2InfoBase(writer, m_base);
            MessageSerializer.Write_UInt32(writer, m_closeness);
            MessageSerializer.Write_Boolean(writer, m_isGiveAP);
            MessageSerializer.Write_Boolean(writer, m_isGainAP);
            MessageSerializer.Write_Boolean(writer, m_isBeGiveAP);
            MessageSerializer.Write_Boolean(writer, m_isBeGainAP);

            return (int)(writer.BaseStream.Position - position);
        }
        /// <summary>
        /// Mirror of Serialize. The six reads must follow the same order and widths as the six
        /// writes, or each later field is decoded from another field's bytes. Returns the bytes
        /// consumed, measured from the reader's stream position the same way Serialize measures the
        /// writer's.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_base = MessageSerializer.Read_Friend2InfoBase(reader);
            m_closeness = MessageSerializer.Read_UInt32(reader);
            m_isGiveAP = MessageSerializer.Read_Boolean(reader);
            m_isGainAP = MessageSerializer.Read_Boolean(reader);
            m_isBeGiveAP = MessageSerializer.Read_Boolean(reader);
            m_isBeGainAP = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - position);
        }
    }
    /// <summary>
    /// 1	请求简单好友列表
    /// </summary>
    public class U2GS_Friend2SimpleList_Requets : BaseMessage
    {
        /// <summary>
        /// ID and GetId give the same MessageType. One can be used without an instance; the other
        /// works through a BaseMessage reference.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_Friend2SimpleList_Requets;

        public byte m_type;//1为好友，2为等待方，3为申请方 4为黑名单

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2SimpleList_Requets;
        }

        /// <summary>
        /// Only writes; the class has no Deserialize override, so this side only ever sends it. The
        /// payload is the single m_type byte, and the return value is whatever Write_Byte added to
        /// the stream position.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 2	回复简单好友列表
    /// </summary>
    public class GS2U_Friend2SimpleList_Ack : BaseMessage
    {
        /// <summary>
        /// Same value that GetId returns. Keep the two in step if the message type ever changes.
        /// </summary>
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2SimpleList_Ack;
        public byte m_type;//1为好友，2为等待方，3为申请方 4为黑名单
        public ushort m_count;//该分区好友数目

        public ushort m_index;//第几次发包 从0开始 若为0 代表客户端需要对数据重新初始化

        /// <summary>
        /// Filled by ReadList_Friend2InfoSimple, which reads its own length from the stream.
        /// m_count is a separate wire field read earlier, so nothing here makes the two agree.
        /// </summary>
        public System.Collections.Generic.List<Friend2InfoSimple> m_listInfo;

        /// <summary>
        /// Factory for the receiving side. It builds an empty message, lets Deserialize consume
        /// this packet's fields from s, and returns the message typed as BaseMessage. The byte
        /// count that Deserialize returns is dropped.
        /// </summary>
        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2SimpleList_Ack msg = new GS2U_Friend2SimpleList_Ack();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2SimpleList_Ack;
        }
        /// <summary>
        /// Reads the type byte, two ushorts and the list, in that order. Each field starts where
        /// the previous one ended, so changing a width moves every later field. For example, making
        /// m_count a uint would make m_index be read from the wrong bytes.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_count = MessageSerializer.Read_UInt16(reader);
            m_index = MessageSerializer.Read_UInt16(reader);
            m_listInfo = MessageSerializer.ReadList_Friend2InfoSimple(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 3	请求搜索好友
    /// </summary>
    public class U2GS_Friend2Search_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Search_Request;
        /// <summary>
        /// Starts as string.Empty, so a request sent without a name still passes a non-null string
        /// to Write_String.
        /// </summary>
        public string m_name = string.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Search_Request;
        }

        /// <summary>
        /// Sends only the name string. The search reply class in this file reads back a list of
        /// Friend2InfoBase records and nothing else.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_name);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 4	反馈搜索好友
    /// </summary>
    public class GS2U_Friend2Search_Ack : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2Search_Ack;

        /// <summary>
        /// The whole search reply is this list. An empty result is whatever
        /// ReadList_Friend2InfoBase yields for a list of length zero.
        /// </summary>
        public System.Collections.Generic.List<Friend2InfoBase> m_listInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2Search_Ack msg = new GS2U_Friend2Search_Ack();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2Search_Ack;
        }
        /// <summary>
        /// Reads one list and returns its byte length. A stream that ends early fails inside the
        /// list reader before any count is returned.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_listInfo = MessageSerializer.ReadList_Friend2InfoBase(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 5	请求推荐好友或者拉近好友列表
    /// </summary>
    public class U2GS_Friend2Recommend_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Recommend_Request;

        /// <summary>
        /// Written as one byte ahead of the two flags. This file gives no meaning to its values.
        /// </summary>
        public byte m_sex;
        public bool m_isNear;
        public bool m_isPush;//是否定期推送

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Recommend_Request;
        }

        /// <summary>
        /// The layout is the sex byte, then m_isNear, then m_isPush. The matching reply also
        /// carries an m_isPush flag, read after its list.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_sex);
            MessageSerializer.Write_Boolean(writer, m_isNear);
            MessageSerializer.Write_Boolean(writer, m_isPush);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 6	反馈推荐好友或者拉近好友列表
    /// </summary>
    public class GS2U_Friend2Recommend_Ack : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2Recommend_Ack;

        public System.Collections.Generic.List<Friend2InfoBase> m_listInfo;
        /// <summary>
        /// Declared after the list and also read after it, so a reply is the full list followed by
        /// one flag.
        /// </summary>
        public bool m_isPush;//是否定期推送

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2Recommend_Ack msg = new GS2U_Friend2Recommend_Ack();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2Recommend_Ack;
        }
        /// <summary>
        /// List first, then the push flag. Swapping the two reads would parse the flag's bytes as
        /// part of a list header.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_listInfo = MessageSerializer.ReadList_Friend2InfoBase(reader);
            m_isPush = MessageSerializer.Read_Boolean(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 7 黑名单为ban, 申请为be think, 好友formal
    /// 7	请求添加好友
    /// </summary>
    public class U2GS_Friend2Add_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Add_Request;

        /// <summary>
        /// Id of the target player. It is written with Write_UInt64 and is the whole payload.
        /// </summary>
        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Add_Request;
        }

        /// <summary>
        /// Same layout as the delete, ban and unban requests: only a UInt64 id. Only the message
        /// type tells them apart on the wire.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 8	询问是否从黑名单中添加
    /// </summary>
    public class GS2U_Friend2AddFromBlack_Ask : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2AddFromBlack_Ask;

        /// <summary>
        /// Id of the blacklisted player. A client reply names a player with an id of the same type.
        /// </summary>
        public ulong m_id;
        public string m_name = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2AddFromBlack_Ask msg = new GS2U_Friend2AddFromBlack_Ask();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2AddFromBlack_Ask;
        }
        /// <summary>
        /// Reads the id, then a name string for display. The client answers with
        /// U2GS_Friend2AddFromBlack_Reply, which carries an id and an agreement flag.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 9	回复是否要从黑名单中添加
    /// </summary>
    public class U2GS_Friend2AddFromBlack_Reply : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2AddFromBlack_Reply;

        public ulong m_id;
        /// <summary>
        /// Defaults to false, so a reply sent without setting it counts as refusing.
        /// </summary>
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2AddFromBlack_Reply;
        }

        /// <summary>
        /// Writes the id before the flag. An instance with neither field set writes id 0 and false.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 10	请求申请方列表
    /// </summary>
    public class U2GS_Friend2Applicant_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Applicant_Request;
        /// <summary>
        /// The page is a single byte, so only pages 0 to 255 can be requested; a value like 256
        /// cannot be stored in this field.
        /// </summary>
        public byte m_page;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Applicant_Request;
        }

        /// <summary>
        /// The payload is the page byte only. The list comes back in
        /// GS2U_Friend2ApplicantReset_Sync, which echoes a page byte alongside its entries.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_page);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 11	同步申请方列表
    /// </summary>
    public class GS2U_Friend2ApplicantReset_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2ApplicantReset_Sync;
        /// <summary>
        /// Total count sent as its own ushort (0 to 65535). It is separate from m_listInfo.Count,
        /// which covers only the entries in this packet.
        /// </summary>
        public ushort m_count;

        public byte m_page;
        public System.Collections.Generic.List<Friend2InfoBase> m_listInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2ApplicantReset_Sync msg = new GS2U_Friend2ApplicantReset_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2ApplicantReset_Sync;
        }
        /// <summary>
        /// Reads count, then page, then list. The temp and black syncs use this same three-field
        /// layout; the formal sync inserts an extra flag.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_count = MessageSerializer.Read_UInt16(reader);
            m_page = MessageSerializer.Read_Byte(reader);
            m_listInfo = MessageSerializer.ReadList_Friend2InfoBase(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }
    
    /// <summary>
    /// 12	申请方同意或拒绝 申请方点击“同意添加”或者“拒绝申请”按钮时发送的消息
    /// 通知前端移除对应的申请方.
    /// </summary>
    public class U2GS_Friend2ApplicantUse_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2ApplicantUse_Request;

        /// <summary>
        /// Names the single applicant the choice applies to. The one-key variant below sends no id
        /// at all.
        /// </summary>
        public ulong m_id;
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2ApplicantUse_Request;
        }

        /// <summary>
        /// Id first, then the flag. The server decides from m_isAgreed whether this applicant is
        /// accepted or refused.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 13	申请方一键同意或拒绝
    /// </summary>
    public class U2GS_Friend2ApplicantUseOneKey_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2ApplicantUseOneKey_Request;

        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2ApplicantUseOneKey_Request;
        }

        /// <summary>
        /// The entire payload is one boolean, with no id. This is the only U2GS request in this
        /// file whose body is just a flag.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 14	请求删除好友
    /// </summary>
    public class U2GS_Friend2Del_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Del_Request;

        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Del_Request;
        }

        /// <summary>
        /// An eight-byte id with no confirmation flag. Any follow-up question comes from the server
        /// as a separate ask message.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 15	请求好友列表
    /// </summary>
    public class U2GS_Friend2Formal_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Formal_Request;
        public byte m_page;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Formal_Request;
        }

        /// <summary>
        /// Writes only the page byte. The reply, GS2U_Friend2FormalReset_Sync, carries
        /// Friend2InfoFormal entries instead of the plain base records used by the other lists.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_page);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 16	同步好友列表
    /// </summary>
    public class GS2U_Friend2FormalReset_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2FormalReset_Sync;
        /// <summary>
        /// Total count for the formal list. Like the other sync counts, it is read independently of
        /// the list's own length.
        /// </summary>
        public ushort m_count;

        public bool m_hasAP;//是否可以领取 AP

        public byte m_page;
        /// <summary>
        /// Each entry is a Friend2InfoFormal, so it carries closeness and four AP flags after its
        /// base record. The entry's own Deserialize consumes those bytes.
        /// </summary>
        public System.Collections.Generic.List<Friend2InfoFormal> m_listInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2FormalReset_Sync msg = new GS2U_Friend2FormalReset_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2FormalReset_Sync;
        }
        /// <summary>
        /// Reads count, then m_hasAP, then page, then list. The extra boolean sits between count
        /// and page here, so this layout cannot be shared with the applicant, temp and black syncs.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_count = MessageSerializer.Read_UInt16(reader);
            m_hasAP = MessageSerializer.Read_Boolean(reader);
            m_page = MessageSerializer.Read_Byte(reader);
            m_listInfo = MessageSerializer.ReadList_Friend2InfoFormal(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 17	请求临时列表
    /// </summary>
    public class U2GS_Friend2Temp_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Temp_Request;
        public byte m_page;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Temp_Request;
        }

        /// <summary>
        /// Writes the page byte only. It shares its layout with the applicant, formal and black
        /// requests, and the message type alone distinguishes them.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_page);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 18	同步临时列表
    /// </summary>
    public class GS2U_Friend2TempReset_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2TempReset_Sync;
        /// <summary>
        /// Count of the temporary list, read before the page byte.
        /// </summary>
        public ushort m_count;

        public byte m_page;
        public System.Collections.Generic.List<Friend2InfoBase> m_listInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2TempReset_Sync msg = new GS2U_Friend2TempReset_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2TempReset_Sync;
        }
        /// <summary>
        /// The same count, page and list order as the applicant and black syncs. Its entries are
        /// plain Friend2InfoBase records.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_count = MessageSerializer.Read_UInt16(reader);
            m_page = MessageSerializer.Read_Byte(reader);
            m_listInfo = MessageSerializer.ReadList_Friend2InfoBase(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 19	请求黑名单
    /// </summary>
    public class U2GS_Friend2Black_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Black_Request;
        public byte m_page;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Black_Request;
        }

        /// <summary>
        /// One page byte, limited to 0 to 255 like the other list requests.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_page);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 20	同步黑名单
    /// </summary>
    public class GS2U_Friend2BlackReset_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2BlackReset_Sync;
        public ushort m_count;

        public byte m_page;
        public System.Collections.Generic.List<Friend2InfoBase> m_listInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2BlackReset_Sync msg = new GS2U_Friend2BlackReset_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2BlackReset_Sync;
        }
        /// <summary>
        /// Reads count, page and list in that order. An entry removed from the blacklist reaches
        /// the client only when such a sync is read again.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_count = MessageSerializer.Read_UInt16(reader);
            m_page = MessageSerializer.Read_Byte(reader);
            m_listInfo = MessageSerializer.ReadList_Friend2InfoBase(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }
    
    /// <summary>
    /// 21	请求加入黑名单
    /// </summary>
    public class U2GS_Friend2Ban_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Ban_Request;

        /// <summary>
        /// Id of the player to blacklist. The server may answer with GS2U_Friend2BanWithUnban_Ask
        /// or GS2U_Friend2BanFromFormal_Ask instead of acting at once.
        /// </summary>
        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Ban_Request;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 22	询问是否交换黑名单
    /// </summary>
    public class GS2U_Friend2BanWithUnban_Ask : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2BanWithUnban_Ask;

        public ulong m_id;
        /// <summary>
        /// Initialized so the field is non-null before Deserialize runs. Deserialize then
        /// overwrites it with the read string.
        /// </summary>
        public string m_name = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2BanWithUnban_Ask msg = new GS2U_Friend2BanWithUnban_Ask();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2BanWithUnban_Ask;
        }
        /// <summary>
        /// Reads a single id and name. The client's reply, U2GS_Friend2BanWithUnban_Reply, must
        /// supply two ids itself, because this ask holds only one.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 23	返回交换黑名单的询问结果。
    /// </summary>
    public class U2GS_Friend2BanWithUnban_Reply : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2BanWithUnban_Reply;

        /// <summary>
        /// The player to remove from the blacklist; written before m_idBan.
        /// </summary>
        public ulong m_idUnban;
        public ulong m_idBan;
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2BanWithUnban_Reply;
        }

        /// <summary>
        /// Writes m_idUnban, then m_idBan, then the flag. Swapping the first two writes would make
        /// the server unban the player meant to be banned, since both are bare UInt64 values.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_idUnban);
            MessageSerializer.Write_UInt64(writer, m_idBan);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 24	询问是否将好友加入黑名单
    /// </summary>
    public class GS2U_Friend2BanFromFormal_Ask : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2BanFromFormal_Ask;

        /// <summary>
        /// Id of the friend being asked about. The reply, U2GS_Friend2BanWithDel_Reply, sends an id
        /// and flag in the same order.
        /// </summary>
        public ulong m_id;
        public string m_name = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2BanFromFormal_Ask msg = new GS2U_Friend2BanFromFormal_Ask();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2BanFromFormal_Ask;
        }
        /// <summary>
        /// Reads id then name, the same layout as the other single-player asks in this file. The
        /// message type is what tells them apart.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 25	回复是否删除好友并加入黑名单
    /// </summary>
    public class U2GS_Friend2BanWithDel_Reply : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2BanWithDel_Reply;

        public ulong m_id;
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2BanWithDel_Reply;
        }

        /// <summary>
        /// Writes the id, then the flag. A false flag still sends the id, so the server can tell
        /// which question was answered.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 26	询问是否交换黑名单并且删除好友
    /// </summary>
    public class GS2U_Friend2BanWithUnbanAndDel_Ask : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2BanWithUnbanAndDel_Ask;

        /// <summary>
        /// The first id/name pair, read before the delete pair.
        /// </summary>
        public ulong m_idUnban;
        public string m_nameUnban = string.Empty;

        public ulong m_idDel;
        public string m_nameDel = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2BanWithUnbanAndDel_Ask msg = new GS2U_Friend2BanWithUnbanAndDel_Ask();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2BanWithUnbanAndDel_Ask;
        }
        /// <summary>
        /// Reads two id/name pairs, the unban pair first and the delete pair second. Each string is
        /// read right after its id, so the stream interleaves the pairs: id, name, id, name.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_idUnban = MessageSerializer.Read_UInt64(reader);
            m_nameUnban = MessageSerializer.Read_String(reader);
            m_idDel = MessageSerializer.Read_UInt64(reader);
            m_nameDel = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 27	返回交换黑名单的询问结果。
    /// </summary>
    public class U2GS_Friend2BanWithUnbanAndDel_Reply : BaseMessage
    {
        /// <summary>
        /// Reply to the unban-and-delete ask.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_Friend2BanWithUnbanAndDel_Reply;

        public ulong m_idUnban;
        public ulong m_idDel;
        public bool m_isAgreed;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2BanWithUnbanAndDel_Reply;
        }

        /// <summary>
        /// Writes m_idUnban, then m_idDel, then the flag. This is the ask's id order, but without
        /// the names.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_idUnban);
            MessageSerializer.Write_UInt64(writer, m_idDel);
            MessageSerializer.Write_Boolean(writer, m_isAgreed);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 28	请求从黑名单中删除
    /// </summary>
    public class U2GS_Friend2Unban_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2Unban_Request;

        public ulong m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2Unban_Request;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            // The only payload is the id to remove from the blacklist; there is no page or
            // confirmation field.
            MessageSerializer.Write_UInt64(writer, m_id);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 29	领取或赠送体力
    /// </summary>
    public class U2GS_Friend2FormalOP_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2FormalOP_Request;

        public ulong m_id;
        public byte m_opType; //确认发送的类型，操作类型1为赠送，2为领取, 3和4为一键操作

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2FormalOP_Request;
        }

        /// <summary>
        /// The id is written for every op type, including the one-key types 3 and 4, followed by
        /// the op byte. The server receives eight id bytes before it reads which operation is
        /// meant.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_id);
            MessageSerializer.Write_Byte(writer, m_opType);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 30	点赞
    /// </summary>
    public class GS2u_Friend2Like_Ack : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2u_Friend2Like_Ack;

        public ulong m_id;
        public string m_name = string.Empty;
        /// <summary>
        /// A 32-bit unsigned like count, read last, after the variable-length name.
        /// </summary>
        public uint m_like;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2u_Friend2Like_Ack msg = new GS2u_Friend2Like_Ack();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2u_Friend2Like_Ack;
        }
        /// <summary>
        /// Reads the id, then the name, then the count. Because the name has variable length, the
        /// count's position depends on the string's encoded size.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_like = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 31 好友互动和好友度同步
    /// </summary>
    public class GS2U_Friend2ClosenessChange_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2ClosenessChange_Sync;

        public ulong m_id;
        /// <summary>
        /// Same UInt32 width as Friend2InfoFormal.m_closeness, so the value can be copied into the
        /// list entry whose base record matches m_id.
        /// </summary>
        public uint m_closeness;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2ClosenessChange_Sync msg = new GS2U_Friend2ClosenessChange_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2ClosenessChange_Sync;
        }
        /// <summary>
        /// The fixed layout is a UInt64 then a UInt32, with nothing variable-length in between.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);
            m_closeness = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 32	发展为好友
    /// </summary>
    public class GS2U_Friend2MakeFormal_Sync : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2MakeFormal_Sync;

        /// <summary>
        /// The only field: the id of the player who became a formal friend.
        /// </summary>
        public ulong m_id;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2MakeFormal_Sync msg = new GS2U_Friend2MakeFormal_Sync();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2MakeFormal_Sync;
        }
        /// <summary>
        /// Reads a single UInt64 and returns the bytes that read consumed.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }
    /// <summary>
    /// 33	与好友聊天
    /// </summary>
    public class U2GS_Friend2FormalChat_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2FormalChat_Request;

        public ulong m_receiverID;
        public string m_content = string.Empty;
        /// <summary>
        /// A 32-bit unsigned time value, written after the content string.
        /// </summary>
        public uint m_time;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2FormalChat_Request;
        }

        /// <summary>
        /// Writes the receiver id, then the content, then the time. The chat ack received from the
        /// server reads its time before its content, so the two directions have different layouts.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_receiverID);
            MessageSerializer.Write_String(writer, m_content);
            MessageSerializer.Write_UInt32(writer, m_time);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 34 好友聊天消息通知
    /// </summary>
    public class GS2U_Friend2FormalChat_Ack : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2FormalChat_Ack;

        public ulong m_senderID;
        public ulong m_receiverID;
		public uint m_time;
        /// <summary>
        /// Declared before m_content but read after it; only the order of the Read calls fixes the
        /// layout.
        /// </summary>
        public byte m_relation; //1是我发的, 2是朋友发的
        public string m_content = string.Empty;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2FormalChat_Ack msg = new GS2U_Friend2FormalChat_Ack();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2FormalChat_Ack;
        }
        /// <summary>
        /// Wire order is sender, receiver, time, content, relation. Reading the relation byte
        /// before the content would misread both the string and the byte.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_senderID = MessageSerializer.Read_UInt64(reader);
            m_receiverID = MessageSerializer.Read_UInt64(reader);
			m_time = MessageSerializer.Read_UInt32(reader);
            m_content = MessageSerializer.Read_String(reader);
            m_relation = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 35	发送好友语音聊天
    /// </summary>
    public class U2GS_Friend2FormalChatVoice_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Friend2FormalChatVoice_Request;

        public ulong m_receiverID;
        public uint m_time;
        /// <summary>
        /// Written with Write_Single as a single-precision float, between the time value and the
        /// packet counters.
        /// </summary>
        public float m_duration;
        /// <summary>
        /// Because this is a byte, one clip can be split into at most 255 messages.
        /// </summary>
        public byte m_count;        //分包发送数
        public byte m_index;        //该包index
        public System.Collections.Generic.List<byte> m_data;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Friend2FormalChatVoice_Request;
        }

        /// <summary>
        /// Each message repeats the receiver, time and duration, then its m_count and m_index, then
        /// its slice of the clip in m_data. Every piece therefore carries the same header. For a
        /// clip split in 3, three of these messages are sent, with the same m_count and different
        /// m_index values.
        /// </summary>
        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_receiverID);
            MessageSerializer.Write_UInt32(writer, m_time);
            MessageSerializer.Write_Single(writer, m_duration);
            MessageSerializer.Write_Byte(writer, m_count);
            MessageSerializer.Write_Byte(writer, m_index);
            // The byte list is written last, so its length prefix and contents follow the
            // fixed-size header.
            MessageSerializer.WriteList_Byte(writer, m_data);

            return (int)(writer.BaseStream.Position - position);
        }
    }

    /// <summary>
    /// 36 好友语音聊天消息通知
    /// </summary>
    public class GS2U_Friend2FormalChatVoice_AckS : BaseMessage
    {
        public new const MessageType ID = MessageType.MSG_GS2U_Friend2FormalChatVoice_AckS;

        public ulong m_senderID;
        public ulong m_receiverID;
        /// <summary>
        /// Time value of the voice message. The ack carries no duration or audio bytes, unlike the
        /// request.
        /// </summary>
        public uint m_time;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_Friend2FormalChatVoice_AckS msg = new GS2U_Friend2FormalChatVoice_AckS();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Friend2FormalChatVoice_AckS;
        }
        /// <summary>
        /// Reads only the sender id, the receiver id and the time: two UInt64 values and one
        /// UInt32.
        /// </summary>
        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            m_senderID = MessageSerializer.Read_UInt64(reader);
            m_receiverID = MessageSerializer.Read_UInt64(reader);
            m_time = MessageSerializer.Read_UInt32(reader);


            return (int)(reader.BaseStream.Position - position);
        }
    }
}
