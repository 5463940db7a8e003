/*
 * Maps mail and mall messages to and from a binary stream, field by field, through
 * MessageSerializer helpers. Classes whose names start with U2GS override only Serialize. Classes
 * starting with GS2U override only Deserialize and add a static Create that builds an instance and
 * fills it straight from a BinaryReader. Nested records such as MailItem, MailCoin, MailDetail,
 * retMailOpt and MallInfo derive from SerializeAble and implement both directions, so their write
 * order is also their read order. Every Serialize and Deserialize reports how many bytes it moved:
 * the stream position after its last field minus the position taken before its first.
 */
using System.Collections.Generic;
using System;
using System.IO;


namespace Network.Messages 
{
    //----------------------------------------class------------GS2U_SendMailAck
    public class GS2U_SendMailAck:BaseMessage 
    {
        /// <summary>
        /// ID holds the same value GetId returns, so callers can name the message type without an
        /// instance; the constant and GetId must be kept equal or dispatch by type and the
        /// message's own id will disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_SendMailAck;
        /// <summary>
        /// Starts as an empty string so the field is not null before Deserialize runs; Deserialize
        /// then overwrites it with whatever Read_String returns.
        /// </summary>
        public  string        m_toRoleName =  string.Empty;
        public  bool          m_isOK;
        
        /// <summary>
        /// Factory for this incoming message: it builds an empty instance and fills it from the
        /// reader's current position. The byte count that Deserialize returns is discarded here, so
        /// a caller that needs the size must measure the stream itself.
        /// </summary>
        public  static      BaseMessage      Create( BinaryReader s ) 
        {
            GS2U_SendMailAck msg = new GS2U_SendMailAck();
            msg.Deserialize( s );
            return msg;
        }
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_GS2U_SendMailAck );
        }
        /// <summary>
        /// Reads the role name first and the flag second; the bytes on the stream must be laid out
        /// in that same order. The result is the number of bytes consumed: starting at position 4
        /// and ending at 12 returns 8.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            // Reading Position needs a seekable BaseStream; a stream that cannot seek throws
            // NotSupportedException here, before any field is read.
            long rPos = reader.BaseStream.Position;
			m_toRoleName                        = MessageSerializer.Read_String( reader );
			m_isOK                              = MessageSerializer.Read_Boolean( reader );
            // The long difference is cast to int, so the count is exact only while one message
            // stays below int.MaxValue bytes.
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class GS2U_SendMailAck


    //----------------------------------------class------------U2GS_ReadMail
    public class U2GS_ReadMail:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReadMail;
        public  ulong         m_mailID;
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_U2GS_ReadMail );
        }
        /// <summary>
        /// Writes only the mail id. The class has no Deserialize override, so this type is built
        /// locally and sent, and offers no way to read itself back.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            // The start position is taken before any write so the returned length covers only this
            // message's fields and not anything already in the stream.
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_mailID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    } // end of class U2GS_ReadMail


    //----------------------------------------class------------MailItem
    // GS 返回给 Client 的单个邮件中的物品信息
    public class MailItem : SerializeAble
	{
        /// <summary>
        /// The item uid is the first field on the wire. The same kind of value is what
        /// U2GS_GetMailItem sends and GS2U_DelMailItem returns next to a mail id to name one item
        /// within a mail.
        /// </summary>
        public  ulong             m_itemUID;
        public  uint              m_itemID;
        public  uint              m_itemNumber;
        public  byte              m_quality;
        public  bool              m_isBind;
        
        /// <summary>
        /// The order uid, item id, count, quality, bind flag is the wire layout and must match
        /// Deserialize below. Reordering a field or changing its width shifts every later field for
        /// the other side.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_itemUID );
			MessageSerializer.Write_UInt32( writer, m_itemID );
			MessageSerializer.Write_UInt32( writer, m_itemNumber );
			MessageSerializer.Write_Byte( writer, m_quality );
			MessageSerializer.Write_Boolean( writer, m_isBind );
            return (int)(writer.BaseStream.Position - wPos);
        }
        /// <summary>
        /// Mirror of Serialize: each Read_ call consumes what the matching Write_ produced, so the
        /// two methods must change together.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_itemUID                           = MessageSerializer.Read_UInt64( reader );
			m_itemID                            = MessageSerializer.Read_UInt32( reader );
			m_itemNumber                        = MessageSerializer.Read_UInt32( reader );
			m_quality                           = MessageSerializer.Read_Byte( reader );
			m_isBind                            = MessageSerializer.Read_Boolean( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class MailItem


    //----------------------------------------class------------MailItemAll
    // GS 返回给 Client 的单个邮件中的物品信息
    public class MailItemAll : SerializeAble
	{
        /// <summary>
        /// Unlike MailItem this record has no uid, quality or bind flag, only an item id and a
        /// count; GS2U_GetMailItemAll receives a list of these.
        /// </summary>
        public  uint              m_itemID;
        public  uint              m_itemNumber;
        
        /// <summary>
        /// Two unsigned 32-bit values in the order id then count; Deserialize reads them back in
        /// the same order.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32( writer, m_itemID );
			MessageSerializer.Write_UInt32( writer, m_itemNumber );
            return (int)(writer.BaseStream.Position - wPos);
        }
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_itemID                            = MessageSerializer.Read_UInt32( reader );
			m_itemNumber                        = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class MailItemAll


    //----------------------------------------class------------MailCoin
    // GS 返回给 Client 金钱邮件
    public class MailCoin : SerializeAble
	{
        /// <summary>
        /// A one-byte coin type followed by an unsigned 32-bit amount; MailDetail and
        /// GS2U_GetMailItemAll both embed lists of this record.
        /// </summary>
        public  byte              m_coinType;
        public  uint              m_coinNum;
        
        /// <summary>
        /// Type before amount; swapping the two would make the reader take part of the amount as
        /// the type byte.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_Byte( writer, m_coinType );
			MessageSerializer.Write_UInt32( writer, m_coinNum );
            return (int)(writer.BaseStream.Position - wPos);
        }
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_coinType                          = MessageSerializer.Read_Byte( reader );
			m_coinNum                           = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class MailCoin


    //----------------------------------------class------------MailDetail
    // GS 返回给 Client 的单个邮件信息
    public class MailDetail : SerializeAble
	{
        /// <summary>
        /// Mail id, the key that the other mail requests in this file send back to name this mail.
        /// </summary>
        public  ulong              m_mailID;
        public  ulong              m_sendRoleID;
        /// <summary>
        /// Lock state as sent; U2GS_LockMail and U2GS_UnlockMail are the requests that change it,
        /// and their replies report success through retMailOpt.
        /// </summary>
        public  bool               m_isLocked;
        public  byte               m_remainDay;
        /// <summary>
        /// The three strings start empty so they are not null on a freshly built instance, but
        /// Deserialize replaces each with the value read.
        /// </summary>
        public  string             m_sendPlayerName =  string.Empty;
        public  string             m_mailTitle      =  string.Empty;
        public  string             m_mailContent    =  string.Empty;
        /// <summary>
        /// Both lists have no initialiser and stay null until Deserialize assigns them or a caller
        /// sets them before Serialize.
        /// </summary>
        public  List<MailItem>     m_itemList;
        public  List<MailCoin>     m_coinList;
        
        /// <summary>
        /// Fixed-size fields come first, then the three strings, then the item list and the coin
        /// list. GS2U_Mail reads this record with Read_MailDetail, so the layout here has to agree
        /// with what that reader expects.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_mailID );
			MessageSerializer.Write_UInt64( writer, m_sendRoleID );
			MessageSerializer.Write_Boolean( writer, m_isLocked );
			MessageSerializer.Write_Byte( writer, m_remainDay );
			MessageSerializer.Write_String( writer, m_sendPlayerName );
			MessageSerializer.Write_String( writer, m_mailTitle );
			MessageSerializer.Write_String( writer, m_mailContent );
			MessageSerializer.WriteList_MailItem( writer, m_itemList );
			MessageSerializer.WriteList_MailCoin( writer, m_coinList );
            return (int)(writer.BaseStream.Position - wPos);
        }
        /// <summary>
        /// Strings and lists have variable length, so the returned count differs from mail to mail:
        /// starting at position 100 and stopping at 180 returns 80.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_mailID                            = MessageSerializer.Read_UInt64( reader );
			m_sendRoleID                        = MessageSerializer.Read_UInt64( reader );
			m_isLocked                          = MessageSerializer.Read_Boolean( reader );
			m_remainDay                         = MessageSerializer.Read_Byte( reader );
			m_sendPlayerName                    = MessageSerializer.Read_String( reader );
			m_mailTitle                         = MessageSerializer.Read_String( reader );
			m_mailContent                       = MessageSerializer.Read_String( reader );
			m_itemList                          = MessageSerializer.ReadList_MailItem( reader );
			m_coinList                          = MessageSerializer.ReadList_MailCoin( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class MailDetail


    //----------------------------------------class------------GS2U_Mail
    // GS 通知 Client 已经收到了邮件
    public class GS2U_Mail:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_GS2U_Mail;
        /// <summary>
        /// Replaced as a whole on each Deserialize with the result of Read_MailDetail; it is null
        /// on an instance that has not been deserialized.
        /// </summary>
        public  MailDetail    m_detail;
        
        public  static      BaseMessage      Create( BinaryReader s ) 
        {
            GS2U_Mail msg = new GS2U_Mail();
            msg.Deserialize( s );
            return msg;
        }
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_GS2U_Mail );
        }
        /// <summary>
        /// The message body is exactly one MailDetail, so the byte count returned is the size of
        /// that record.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_detail                            = MessageSerializer.Read_MailDetail( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class GS2U_Mail


    //----------------------------------------class------------U2GS_GetMailItem
    // Client 请求 GS 获得邮件中的某个道具
    public class U2GS_GetMailItem:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetMailItem;
        public  ulong         m_mailID;
        public  ulong         m_itemUID;
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_U2GS_GetMailItem );
        }
        /// <summary>
        /// Mail id then item uid. The reply GS2U_DelMailItem carries the same two fields in the
        /// same order, so a client can match a reply to its request by comparing both values.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_mailID );
			MessageSerializer.Write_UInt64( writer, m_itemUID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    } // end of class U2GS_GetMailItem


    //----------------------------------------class------------GS2U_DelMailItem
    // GS 不需要返回 U2GS_GetMailItem 的结果，因为 GS2U_DelMailItem 即使结果
    public class GS2U_DelMailItem:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_GS2U_DelMailItem;
        public  ulong         m_mailID;
        public  ulong         m_itemUID;
        
        public  static      BaseMessage      Create( BinaryReader s ) 
        {
            GS2U_DelMailItem msg = new GS2U_DelMailItem();
            msg.Deserialize( s );
            return msg;
        }
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_GS2U_DelMailItem );
        }
        /// <summary>
        /// Reads the mail id before the item uid, matching the order U2GS_GetMailItem writes them.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_mailID                            = MessageSerializer.Read_UInt64( reader );
			m_itemUID                           = MessageSerializer.Read_UInt64( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class GS2U_DelMailItem


    //----------------------------------------class------------U2GS_GetMailCoin
    // Client 请求 GS 获得邮件中的金钱
    public class U2GS_GetMailCoin:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetMailCoin;
        public  ulong         m_mailID;
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_U2GS_GetMailCoin );
        }
        /// <summary>
        /// Only the mail id is sent, with no coin type or amount, so the request names the mail as
        /// a whole rather than one coin entry.
        /// </summary>
        public override int  Serialize( BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64( writer, m_mailID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    } // end of class U2GS_GetMailCoin


    //----------------------------------------class------------GS2U_DelMailCoin
    // GS 不需要返回 U2GS_GetMailCoin 的结果，因为 GS2U_DelMailCoin 即使结果
    public class GS2U_DelMailCoin:BaseMessage 
    {
        public const MessageType ID = MessageType.MSG_GS2U_DelMailCoin;
        public  ulong         m_mailID;
        
        public  static      BaseMessage      Create( BinaryReader s ) 
        {
            GS2U_DelMailCoin msg = new GS2U_DelMailCoin();
            msg.Deserialize( s );
            return msg;
        }
        
        public override MessageType GetId() 
        {
            return( MessageType.MSG_GS2U_DelMailCoin );
        }
        /// <summary>
        /// The body is a single unsigned 64-bit mail id, the same field U2GS_GetMailCoin sends.
        /// </summary>
        public override int  Deserialize( BinaryReader reader )
        {
            long rPos = reader.BaseStream.Position;
			m_mailID                            = MessageSerializer.Read_UInt64( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    } // end of class GS2U_DelMailCoin


    //-- 邮件操作的消息
    public class retMailOpt : SerializeAble
	{
        /// <summary>
        /// Id of the mail the operation applied to, so a reply can be matched to the mail it
        /// concerns.
        /// </summary>
        public ulong m_mailID;
        /// <summary>
        /// Outcome flag for the operation on m_mailID, written after the id.
        /// </summary>
        public bool  m_result;
        /// <summary>
        /// Id then flag; GS2U_LockMail and GS2U_UnlockMail read this record through
        /// Read_retMailOpt, so the order here fixes their body layout.
        /// </summary>
        public override int Serialize(BinaryWriter writer )
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_mailID );
            MessageSerializer.Write_Boolean( writer, m_result );
            return (int)(writer.BaseStream.Position - wPos);
        }
        /// <summary>
        /// Reads the id before the flag, in the same order Serialize writes them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            
            m_mailID           = MessageSerializer.Read_UInt64( reader );
            m_result           = MessageSerializer.Read_Boolean( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    // 负责锁定某封邮件
    public class U2GS_LockMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LockMail;
        public ulong m_mailID;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_LockMail);
        }
        /// <summary>
        /// The request body is just the mail id; the matching reply is GS2U_LockMail.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_mailID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    public class GS2U_LockMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_LockMail;
        /// <summary>
        /// The reply body is one retMailOpt rather than flat fields, so it carries both the mail id
        /// and a success flag.
        /// </summary>
        public retMailOpt m_ret;

        public static BaseMessage Create(BinaryReader stream)
        {
            GS2U_LockMail msg = new GS2U_LockMail();
            msg.Deserialize(stream);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_LockMail);
        }
        /// <summary>
        /// The whole body is delegated to Read_retMailOpt, so the returned count equals the size of
        /// that record.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_ret = MessageSerializer.Read_retMailOpt( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }

    // 负责解锁某封邮件
    public class U2GS_UnlockMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UnlockMail;
        public ulong m_mailID;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_UnlockMail);
        }
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            // Same body as U2GS_LockMail; only the message id tells a lock request from an unlock
            // request.
            MessageSerializer.Write_UInt64( writer, m_mailID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    public class GS2U_UnlockMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UnlockMail;
        /// <summary>
        /// Same layout as GS2U_LockMail; only the message id separates the two replies.
        /// </summary>
        public retMailOpt m_ret;

        public static BaseMessage Create(BinaryReader stream)
        {
            GS2U_UnlockMail msg = new GS2U_UnlockMail();
            msg.Deserialize(stream);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_UnlockMail);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            // Reads one retMailOpt, exactly as GS2U_LockMail does.
            m_ret = MessageSerializer.Read_retMailOpt( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    // 负责删除邮件
    public class U2GS_DeleteMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DeleteMail;
        public ulong m_mailID;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_DeleteMail);
        }
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            // Sends the id of the single mail to delete; GS2U_DeleteMail carries a mail id back.
            MessageSerializer.Write_UInt64( writer, m_mailID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    // 负责一键删除已读邮件
    public class U2GS_DeleteAllReadMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DeleteAllReadMail;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_DeleteAllReadMail);
        }
        /// <summary>
        /// No fields are written, because the message id alone is the request; the start and end
        /// positions are equal, so this always returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    public class GS2U_DeleteMail : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeleteMail;
        public ulong m_mailID;
        public static BaseMessage Create(BinaryReader stream)
        {
            GS2U_DeleteMail msg = new GS2U_DeleteMail();
            msg.Deserialize(stream);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_DeleteMail);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            // The body is a single mail id; one reply names one mail.
            m_mailID = MessageSerializer.Read_UInt64( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }

    public class U2GS_GetMailItemAll : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetMailItemAll;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_GetMailItemAll);
        }
        /// <summary>
        /// Like U2GS_DeleteAllReadMail this writes nothing and always returns 0; the message id
        /// alone carries the request.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    public class GS2U_GetMailItemAll : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GetMailItemAll;
        /// <summary>
        /// Ids of the mails the reply covers, read first as a list of unsigned 64-bit values.
        /// </summary>
        public List<ulong>     m_mailIDs;
        /// <summary>
        /// A 16-bit value read between the id list and the item list; its position in the stream
        /// matters even where it is unused.
        /// </summary>
        public UInt16          m_number;
        public List<MailItemAll> m_items;
        public List<MailCoin> m_coins;
        public static BaseMessage Create(BinaryReader stream)
        {
            GS2U_GetMailItemAll msg = new GS2U_GetMailItemAll();
            msg.Deserialize(stream);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_GetMailItemAll);
        }
        /// <summary>
        /// Four parts in fixed order: the mail id list, the 16-bit number, the MailItemAll list and
        /// the MailCoin list. Each list read must consume exactly its own bytes, or every later
        /// part is misread.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            
            m_mailIDs   = MessageSerializer.ReadList_UInt64( reader );
            m_number    = MessageSerializer.Read_UInt16( reader );
            m_items     = MessageSerializer.ReadList_MailItemAll( reader );
            m_coins     = MessageSerializer.ReadList_MailCoin( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }

    public class U2GS_GetDeleteMails : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetDeleteMails;
        /// <summary>
        /// Has no initialiser, so the caller must assign the list of mail ids before Serialize.
        /// </summary>
        public List<ulong>     m_mailIDs;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_GetDeleteMails);
        }
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            // The whole body is this one list, so the returned length is the size WriteList_UInt64
            // produces for it.
            MessageSerializer.WriteList_UInt64( writer, m_mailIDs );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }

    //------------------------------------------------class
    public class MallInfo : SerializeAble
	{
        /// <summary>
        /// Seventeen fields follow in a fixed order with mixed widths and signedness: unsigned 32
        /// and 16 bit, signed bytes, signed 32-bit values and one unsigned byte at the end.
        /// </summary>
        public uint m_db_id;
        public uint m_itemid;
        public ushort m_buyNumDefalut;
        /// <summary>
        /// Signed byte fields must be written with Write_SByte and read with Read_SByte; using the
        /// unsigned helpers would not match the field's type.
        /// </summary>
        public sbyte m_mainmenu;
        public sbyte m_submenu;
        public Int32 m_gold;
        public Int32 m_bind_gold;
        public Int32 m_use_integral;
        public Int32 m_get_integral;
        public Int32 m_lefttime;
        public Int32 m_leftcount;
        public Int32 m_leftcountMax;
        public Int32 m_sortNumber;
        public sbyte m_rebate;
        public sbyte m_showtype;
        public sbyte m_limitType;
        public byte m_present;
        
        /// <summary>
        /// The order here is the wire layout for every mall list in this file, since
        /// GS2U_MallPriceList, GS2U_MallInfoList and their 2 variants all read MallInfo lists
        /// through ReadList_MallInfo.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32( writer, m_db_id );
            MessageSerializer.Write_UInt32( writer, m_itemid );
            MessageSerializer.Write_UInt16( writer, m_buyNumDefalut );
            MessageSerializer.Write_SByte( writer, m_mainmenu );
            MessageSerializer.Write_SByte( writer, m_submenu );
            MessageSerializer.Write_Int32( writer, m_gold );
            MessageSerializer.Write_Int32( writer, m_bind_gold );
            MessageSerializer.Write_Int32( writer, m_use_integral );
            MessageSerializer.Write_Int32( writer, m_get_integral );
            MessageSerializer.Write_Int32( writer, m_lefttime );
            MessageSerializer.Write_Int32( writer, m_leftcount );
            MessageSerializer.Write_Int32( writer, m_leftcountMax );
            MessageSerializer.Write_Int32( writer, m_sortNumber );
            MessageSerializer.Write_SByte( writer, m_rebate );
            MessageSerializer.Write_SByte( writer, m_showtype );
            MessageSerializer.Write_SByte( writer, m_limitType );
            MessageSerializer.Write_Byte( writer, m_present );
            return (int)(writer.BaseStream.Position - wPos);
        }
        /// <summary>
        /// Field-for-field mirror of Serialize; adding a field means adding it at the same place in
        /// both methods.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_db_id = MessageSerializer.Read_UInt32( reader );
            m_itemid = MessageSerializer.Read_UInt32( reader );
            m_buyNumDefalut = MessageSerializer.Read_UInt16( reader );
            m_mainmenu = MessageSerializer.Read_SByte( reader );
            m_submenu = MessageSerializer.Read_SByte( reader );
            m_gold = MessageSerializer.Read_Int32( reader );
            m_bind_gold = MessageSerializer.Read_Int32( reader );
            m_use_integral = MessageSerializer.Read_Int32( reader );
            m_get_integral = MessageSerializer.Read_Int32( reader );
            m_lefttime = MessageSerializer.Read_Int32( reader );
            m_leftcount = MessageSerializer.Read_Int32( reader );
            m_leftcountMax = MessageSerializer.Read_Int32( reader );
            m_sortNumber = MessageSerializer.Read_Int32( reader );
            m_rebate = MessageSerializer.Read_SByte( reader );
            m_showtype = MessageSerializer.Read_SByte( reader );
            m_limitType = MessageSerializer.Read_SByte( reader );
            m_present = MessageSerializer.Read_Byte( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallPriceList : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallPriceList;
        public List<MallInfo> m_mallinfolist;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallPriceList msg = new GS2U_MallPriceList();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallPriceList);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            // The body is one MallInfo list and nothing else, so the byte count is that list's
            // size.
            m_mallinfolist = MessageSerializer.ReadList_MallInfo( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallInfoList : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallInfoList;
        /// <summary>
        /// Read before the list; U2GS_MallInfo sends an Int32 field of the same name.
        /// </summary>
        public Int32 m_seed;
        public List<MallInfo> m_mallinfolist;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallInfoList msg = new GS2U_MallInfoList();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallInfoList);
        }
        /// <summary>
        /// The seed comes first, then the MallInfo list; reversing them would read the list's
        /// leading bytes as the seed.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_seed = MessageSerializer.Read_Int32( reader );
            m_mallinfolist = MessageSerializer.ReadList_MallInfo( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class U2GS_MallInfo : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_U2GS_MallInfo;
        public Int32 m_seed;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_MallInfo);
        }
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            // The only field sent is the Int32 seed, the same type GS2U_MallInfoList reads first.
            MessageSerializer.Write_Int32( writer, m_seed );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    //------------------------------------------------class
    public class U2GS_ItemBuyRequest : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_U2GS_ItemBuyRequest;
        public uint m_db_id;
        public uint m_itemid;
        /// <summary>
        /// Signed 32-bit count, written after the two unsigned ids.
        /// </summary>
        public Int32 m_itemnum;
        public sbyte m_moneytype;
        /// <summary>
        /// Written last; U2GS_ItemBuyRequest2 has the same first four fields but stops before this
        /// one, so the two requests differ in length by this field.
        /// </summary>
        public ulong m_tarRoleID;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_ItemBuyRequest);
        }
        /// <summary>
        /// Order: mall entry id, item id, count, money type, target role id; changing it changes
        /// the wire layout of the request.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32( writer, m_db_id );
            MessageSerializer.Write_UInt32( writer, m_itemid );
            MessageSerializer.Write_Int32( writer, m_itemnum );
            MessageSerializer.Write_SByte( writer, m_moneytype );
            MessageSerializer.Write_UInt64( writer, m_tarRoleID );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallBuyResult : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallBuyResult;
        public uint m_db_id;
        public UInt32 m_buyCount;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallBuyResult msg = new GS2U_MallBuyResult();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallBuyResult);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            // Entry id first, then the count; the id has the same type as MallInfo.m_db_id and
            // U2GS_ItemBuyRequest.m_db_id.
            m_db_id = MessageSerializer.Read_UInt32( reader );
            m_buyCount = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallPriceList2 : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallPriceList2;
        public List<MallInfo> m_mallinfolist;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallPriceList2 msg = new GS2U_MallPriceList2();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallPriceList2);
        }
        /// <summary>
        /// Same layout as GS2U_MallPriceList; only the message id separates them.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_mallinfolist = MessageSerializer.ReadList_MallInfo( reader );
			return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallInfoList2 : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallInfoList2;
        public Int32 m_seed;
        public List<MallInfo> m_mallinfolist;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallInfoList2 msg = new GS2U_MallInfoList2();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallInfoList2);
        }
        /// <summary>
        /// Same layout as GS2U_MallInfoList: the Int32 seed, then the MallInfo list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_seed = MessageSerializer.Read_Int32( reader );
            m_mallinfolist = MessageSerializer.ReadList_MallInfo( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
    //------------------------------------------------class
    public class U2GS_MallInfo2 : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_U2GS_MallInfo2;
        public Int32 m_seed;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_MallInfo2);
        }
        /// <summary>
        /// Same single Int32 body as U2GS_MallInfo, sent under a different message id.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32( writer, m_seed );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    //------------------------------------------------class
    public class U2GS_ItemBuyRequest2 : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_U2GS_ItemBuyRequest2;
        public uint m_db_id;
        public uint m_itemid;
        public Int32 m_itemnum;
        public sbyte m_moneytype;
        public override MessageType GetId()
        {
            return (MessageType.MSG_U2GS_ItemBuyRequest2);
        }
        /// <summary>
        /// Same first four fields as U2GS_ItemBuyRequest in the same order, without the trailing
        /// target role id.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long wPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32( writer, m_db_id );
            MessageSerializer.Write_UInt32( writer, m_itemid );
            MessageSerializer.Write_Int32( writer, m_itemnum );
            MessageSerializer.Write_SByte( writer, m_moneytype );
            return (int)(writer.BaseStream.Position - wPos);
        }
    }
    //------------------------------------------------class
    public class GS2U_MallBuyResult2 : BaseMessage
	{
        public const MessageType ID = MessageType.MSG_GS2U_MallBuyResult2;
        public uint m_db_id;
        public UInt32 m_buyCount;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MallBuyResult2 msg = new GS2U_MallBuyResult2();
            msg.Deserialize(s);
            return msg;
        }
        public override MessageType GetId()
        {
            return (MessageType.MSG_GS2U_MallBuyResult2);
        }
        /// <summary>
        /// Same two-field layout as GS2U_MallBuyResult, read under its own message id.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long rPos = reader.BaseStream.Position;
            m_db_id = MessageSerializer.Read_UInt32( reader );
            m_buyCount = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - rPos);
        }
    }
}
