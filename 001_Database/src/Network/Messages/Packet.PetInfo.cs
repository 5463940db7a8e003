/*
 * Declares three read-only message classes. Each one has a static Create that instantiates the
 * class and runs Deserialize. Deserialize reads an identifying UInt64 code and a level value, or a
 * list of LookInfoPet records, through MessageSerializer, and returns the byte count the stream
 * advanced.
 */
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

namespace Network.Messages
{
    //beg@GS2U_PetList
    public class GS2U_PetList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetList;
        /// <summary>
        /// m_pet_list is null until Deserialize assigns the result of ReadList_LookInfoPet.
        /// </summary>
        public List<LookInfoPet> m_pet_list;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetList packet = new GS2U_PetList();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_pet_list = MessageSerializer.ReadList_LookInfoPet(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PetList
    //beg@GS2U_PetRawLvlChange
    public class GS2U_PetRawLvlChange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetRawLvlChange;
        public UInt64 m_code;
        //记录对应宠物原来的等级(仅属性会变)
        public byte m_rawLvl;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetRawLvlChange packet = new GS2U_PetRawLvlChange();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetRawLvlChange;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            // The byte-sized level is read right after the code. Reading it with a wider reader
            // would consume extra bytes that belong to whatever follows.
            m_rawLvl = MessageSerializer.Read_Byte(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PetRawLvlChange
    //beg@GS2U_PetLvlChange
    public class GS2U_PetLvlChange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PetLvlChange;
        public UInt64 m_code;
        /// <summary>
        /// The level is a ushort, so it holds 0–65535.
        /// </summary>
        public ushort m_level;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PetLvlChange packet = new GS2U_PetLvlChange();
            packet.Deserialize(s);
            return packet;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PetLvlChange;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long _beginSize = reader.BaseStream.Position;
            m_code = MessageSerializer.Read_UInt64(reader);
            // The code is read first, then the UInt16 level.
            m_level = MessageSerializer.Read_UInt16(reader);
            int _structRet = (int)(reader.BaseStream.Position - _beginSize);
            return _structRet;
        }
    }
    //end@GS2U_PetLvlChange
}
