/*
 * Declares read-only message classes that arrive as a numeric code, optionally followed by a
 * string or a list of strings. Each one has a static Create that builds the instance and runs
 * Deserialize. Deserialize pulls the fields through MessageSerializer in a fixed sequence and
 * returns the number of bytes it advanced the stream.
 */
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

namespace Network.Messages
{
//beg@GS2U_Error
    public class GS2U_Error : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Error;
        public UInt32 m_errorCode;
        /// <summary>
        /// m_params has no initializer. It stays null until Deserialize assigns the list returned
        /// by ReadList_String.
        /// </summary>
        public List<string> m_params;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Error packet = new GS2U_Error();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Error;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_errorCode = MessageSerializer.Read_UInt32(reader);
            // The code is read before the string list, and the sender must write them in that
            // order.
            m_params = MessageSerializer.ReadList_String(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_Error
//beg@GS2U_TipsError
    public class GS2U_TipsError : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TipsError;
        /// <summary>
        /// This class carries only a uint code and no parameter list, unlike GS2U_Error.
        /// </summary>
        public uint m_errorCode;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TipsError packet = new GS2U_TipsError();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TipsError;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_errorCode = MessageSerializer.Read_UInt32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_TipsError
//beg@GS2U_TipsString
    public class GS2U_TipsString : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TipsString;
        public byte m_type;
        /// <summary>
        /// m_tips starts as string.Empty. m_params stays null until Deserialize runs.
        /// </summary>
        public string m_tips = string.Empty;
        public List<string> m_params;
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TipsString packet = new GS2U_TipsString();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TipsString;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            // The type byte comes first, then the tips string, then the list. Reordering any of
            // these reads desynchronizes everything after it.
            m_type = MessageSerializer.Read_Byte(reader);
            m_tips = MessageSerializer.Read_String(reader);
            m_params = MessageSerializer.ReadList_String(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_TipsString
}
