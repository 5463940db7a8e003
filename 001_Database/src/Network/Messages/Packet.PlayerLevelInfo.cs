/*
 * Declares read-only message classes for experience, level and wealth updates. Each has a static
 * Create that instantiates the class and calls Deserialize. Deserialize reads the fields through
 * MessageSerializer in declaration order and returns the change in stream position.
 */
using System.IO;
using System.Security.Cryptography;
using System;

namespace Network.Messages
{
    //beg@GS2U_PlayerAddExp
    public class GS2U_PlayerAddExp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerAddExp;
        public UInt32 m_curExp;
        /// <summary>
        /// m_addExp is signed here, while GS2U_PlayerLevelUp declares its m_addExp as uint. Each is
        /// read with the matching signed or unsigned reader.
        /// </summary>
        public Int32 m_addExp;
		/// <summary>
		/// m_addPercent is a signed Int32 in both experience messages.
		/// </summary>
		public Int32 m_addPercent;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerAddExp packet = new GS2U_PlayerAddExp();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerAddExp;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_curExp = MessageSerializer.Read_UInt32(reader);
            m_addExp = MessageSerializer.Read_Int32(reader);
			// This is read last, after the current and added experience values.
			m_addPercent = MessageSerializer.Read_Int32(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PlayerAddExp
    //beg@GS2U_PlayerLevelUp
    public class GS2U_PlayerLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerLevelUp;
        public UInt64 m_code;
        public uint m_curExp;
        public uint m_maxExp;
        /// <summary>
        /// m_addExp is unsigned here and is read with Read_UInt32. The sender must write it in that
        /// same form.
        /// </summary>
        public uint m_addExp;
		public Int32 m_addPercent;
        public byte m_level;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerLevelUp packet = new GS2U_PlayerLevelUp();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerLevelUp;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            m_curExp = MessageSerializer.Read_UInt32(reader);
            m_maxExp = MessageSerializer.Read_UInt32(reader);
            m_addExp = MessageSerializer.Read_UInt32(reader);
			m_addPercent = MessageSerializer.Read_Int32(reader);
            // The level is a single byte and the last field read, so this message limits it to
            // 0–255.
            m_level = MessageSerializer.Read_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PlayerLevelUp
    //beg@GS2U_PlayerChangedWealth
    public class GS2U_PlayerChangedWealth : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerChangedWealth;
        /// <summary>
        /// m_type and m_wealth are both UInt32. m_reason is a UInt16 read after them.
        /// </summary>
        public uint m_type;
        public uint m_wealth;
        public ushort m_reason;
       
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerChangedWealth packet = new GS2U_PlayerChangedWealth();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerChangedWealth;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_UInt32(reader);
            m_wealth = MessageSerializer.Read_UInt32(reader);
            // The reason is read with the 16-bit reader to match its ushort type. A wider read
            // would consume bytes beyond this message's fields.
            m_reason = MessageSerializer.Read_UInt16(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PlayerChangedWealth
}
