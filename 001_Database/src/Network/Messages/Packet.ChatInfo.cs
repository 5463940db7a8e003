/*
 * Declares the message classes that move typed fields between objects and a binary stream, all
 * through MessageSerializer helpers. Classes named GS2U_ are only read: their static Create builds
 * an instance and calls Deserialize, which fills the fields one by one. Classes named U2GS_ only
 * override Serialize, which writes their fields in a fixed sequence. Each Serialize or Deserialize
 * returns how far the stream position moved. The order of the calls is the wire format, so it must
 * match the other end exactly.
 */
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

namespace Network.Messages
{
    //beg@GS2U_Chatinfo
    public class GS2U_Chatinfo : BaseMessage
    {
        /// <summary>
        /// ID and GetId return the same MessageType. Change both together, or the type and its
        /// instances will report different ids.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_Chatinfo;
        public sbyte m_channel;
        public UInt64 m_senderID;
        public UInt64 m_senderCode;
        /// <summary>
        /// The string starts as string.Empty, so it is non-null even before Deserialize runs.
        /// Deserialize then replaces it with whatever Read_String returns.
        /// </summary>
        public string m_senderName = string.Empty;
        public sbyte m_senderRace;
        public uint m_senderCareer;
        public sbyte m_senderSex;
        public int m_senderHead;
        public short m_senderLevel;
        public sbyte m_senderVip;
        public string m_content = string.Empty;

        /// <summary>
        /// Deserialize's byte count is dropped here, and the new instance is returned typed as
        /// BaseMessage. The reader must already sit at the first field, because Deserialize starts
        /// reading straight away.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Chatinfo packet = new GS2U_Chatinfo();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Chatinfo;
        }
        public override int Deserialize(BinaryReader reader)
        {
            // The start position is saved so the byte count can be taken after the last read.
            // BaseStream must support Position; a stream that cannot seek throws
            // NotSupportedException.
            long _beginSize = reader.BaseStream.Position;
            // The fields are read in exactly this sequence. Moving, adding or dropping one read
            // shifts every field after it, and the rest of the message is misread.
            m_channel = MessageSerializer.Read_SByte(reader);
            m_senderID = MessageSerializer.Read_UInt64(reader);
            m_senderCode = MessageSerializer.Read_UInt64(reader);
            m_senderName = MessageSerializer.Read_String(reader);
            m_senderRace = MessageSerializer.Read_SByte(reader);
            m_senderCareer = MessageSerializer.Read_UInt32(reader);
            m_senderSex = MessageSerializer.Read_SByte(reader);
            m_senderHead = MessageSerializer.Read_Int32(reader);
            m_senderLevel = MessageSerializer.Read_Int16(reader);
            m_senderVip = MessageSerializer.Read_SByte(reader);
            m_content = MessageSerializer.Read_String(reader);
            // The count is end position minus start position. For example, a start of 40 and an
            // end of 95 give 55 bytes consumed by this message.
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_Chatinfo
    //beg@U2GS_ChatInfo
    public class U2GS_ChatInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChatInfo;
        public sbyte m_channel;
        public UInt64 m_receiverID;
        /// <summary>
        /// Receiver name and content both start as string.Empty. A caller that sets only some
        /// fields still passes non-null strings to Write_String.
        /// </summary>
        public string m_receiverName = string.Empty;
        public string m_content = string.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChatInfo;
        }
        /// <summary>
        /// Writes channel, receiver id, receiver name and content in that sequence. The return
        /// value is the change in writer.BaseStream.Position.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_SByte(writer, m_channel);
            MessageSerializer.Write_UInt64(writer, m_receiverID);
            MessageSerializer.Write_String(writer, m_receiverName);
            MessageSerializer.Write_String(writer, m_content);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_ChatInfo
//beg@U2GS_ChatVoice
    public class U2GS_ChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChatVoice;
        /// <summary>
        /// m_count and m_index are single bytes, so each holds 0 to 255.
        /// </summary>
        public byte m_count;
        public byte m_index;
        public UInt64 m_playerID;
        public uint m_key;
        public sbyte m_channel;
        /// <summary>
        /// m_data has no initializer. It stays null until the caller assigns a list, which must
        /// happen before Serialize hands it to WriteList_Byte.
        /// </summary>
        public List<byte> m_data;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChatVoice;
        }
        /// <summary>
        /// The five scalars are written before the byte list. GS2U_RespChatVoice reads count,
        /// index, player id, key and data in the same relative order, but it has no channel field.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_count);
            MessageSerializer.Write_Byte(writer, m_index);
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt32(writer, m_key);
            MessageSerializer.Write_SByte(writer, m_channel);
            MessageSerializer.WriteList_Byte(writer, m_data);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_ChatVoice
//beg@U2GS_ReqChatVoice
    public class U2GS_ReqChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReqChatVoice;
        public UInt64 m_playerID;
        /// <summary>
        /// The same player-id and key pair appears in GS2U_RespChatVoice and
        /// GS2U_RespChatVoiceError, read there in the same order as it is written here.
        /// </summary>
        public uint m_key;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReqChatVoice;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_playerID);
            MessageSerializer.Write_UInt32(writer, m_key);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_ReqChatVoice
//beg@GS2U_RespChatVoice
    public class GS2U_RespChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RespChatVoice;
        public byte m_count;
        public byte m_index;
        public UInt64 m_playerID;
        public uint m_key;
        /// <summary>
        /// m_data has no initializer, so it is null until Deserialize assigns it.
        /// </summary>
        public List<byte> m_data;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RespChatVoice packet = new GS2U_RespChatVoice();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RespChatVoice;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_count = MessageSerializer.Read_Byte(reader);
            m_index = MessageSerializer.Read_Byte(reader);
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_key = MessageSerializer.Read_UInt32(reader);
            // The byte list is read last and replaces any list the instance held before.
            m_data = MessageSerializer.ReadList_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_RespChatVoice
//beg@GS2U_RespChatVoiceError
    public class GS2U_RespChatVoiceError : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RespChatVoiceError;
        public UInt64 m_playerID;
        public uint m_key;
        /// <summary>
        /// A single byte, so the code is limited to 0–255.
        /// </summary>
        public byte m_errorCode;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RespChatVoiceError packet = new GS2U_RespChatVoiceError();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RespChatVoiceError;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // Player id and key come first, in the same order GS2U_RespChatVoice uses, and the
            // error byte follows them.
            m_playerID = MessageSerializer.Read_UInt64(reader);
            m_key = MessageSerializer.Read_UInt32(reader);
            m_errorCode = MessageSerializer.Read_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_RespChatVoiceError
    //beg@GS2U_HaveIconAndActionList
    public class GS2U_HaveIconAndActionList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_HaveIconAndActionList;
        /// <summary>
        /// Both lists are null until Deserialize assigns them.
        /// </summary>
        public List<uint> m_icons;
        public List<uint> m_actions;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HaveIconAndActionList packet = new GS2U_HaveIconAndActionList();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HaveIconAndActionList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The icon list is read in full before the action list starts. Swapping these two
            // calls would put each list's contents into the other field.
            m_icons = MessageSerializer.ReadList_UInt32(reader);
            m_actions = MessageSerializer.ReadList_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_HaveIconAndActionList
    //beg@U2GS_ShowHeadEmoticonIcon
    public class U2GS_ShowHeadEmoticonIcon : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ShowHeadEmoticonIcon;
        /// <summary>
        /// This uint is the only field, so Serialize writes it and nothing else.
        /// </summary>
        public uint m_iconIndex;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ShowHeadEmoticonIcon;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_iconIndex);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_ShowHeadEmoticonIcon
    //beg@U2GS_ShowAction
    public class U2GS_ShowAction : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ShowAction;
        /// <summary>
        /// Here only the index is sent. The matching GS2U_ShowAction also carries m_playerCode
        /// ahead of the index.
        /// </summary>
        public uint m_actionIndex;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ShowAction;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long _beginSize = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, m_actionIndex);
            int _structRet = (int)(writer.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@U2GS_ShowAction
    //beg@GS2U_ShowAction
    public class GS2U_ShowAction : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ShowAction;
        public UInt64 m_playerCode;
        public uint m_actionIndex;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ShowAction packet = new GS2U_ShowAction();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ShowAction;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The player code comes before the action index. This is the reverse of the
            // U2GS_ShowAction payload, which has no code at all.
            m_playerCode = MessageSerializer.Read_UInt64(reader);
            m_actionIndex = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_ShowAction
    //beg@GS2U_ChatErrorResult
    public class GS2U_ChatErrorResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChatErrorResult;
        /// <summary>
        /// The reason is a signed Int32, so negative values arrive unchanged.
        /// </summary>
        public Int32 m_reason;
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChatErrorResult packet = new GS2U_ChatErrorResult();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChatErrorResult;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_reason = MessageSerializer.Read_Int32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_ChatErrorResult
}
