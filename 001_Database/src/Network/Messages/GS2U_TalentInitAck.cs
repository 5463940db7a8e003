/*
 * Defines TalentInfo, a record with a byte ID, a byte level and a UInt64 value that it writes and
 * reads in that order. It also defines an empty outgoing request and an incoming acknowledgement
 * whose payload is a list of TalentInfo records. The request has no Create, so the code here only
 * sends it, while the acknowledgement is only decoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class TalentInfo : SerializeAble
    {
        /// <summary>
        /// Being a byte, both this field and m_level range from 0 to 255.
        /// </summary>
        public byte m_id;
        public byte m_level;
        public UInt64 m_nextlevelexp;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // Write order is ID, level, then the UInt64 value. Deserialize reads in the same
            // order, so any change must be made to both.
            MessageSerializer.Write_Byte(writer, this.m_id);
            MessageSerializer.Write_Byte(writer, this.m_level);
            MessageSerializer.Write_UInt64(writer, this.m_nextlevelexp);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_id = MessageSerializer.Read_Byte(reader);
            this.m_level = MessageSerializer.Read_Byte(reader);
            this.m_nextlevelexp = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    public class U2GS_TalentInit : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TalentInit;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TalentInit;
        }

        /// <summary>
        /// Writes nothing, so it always returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPos);
        }
    }

    public class GS2U_TalentInitAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TalentInitAck;
        /// <summary>
        /// Null until Deserialize assigns the result of ReadList_TalentInfo.
        /// </summary>
        public List<TalentInfo> m_talentInfos;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_TalentInitAck msg = new GS2U_TalentInitAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TalentInitAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_talentInfos = MessageSerializer.ReadList_TalentInfo(reader);
            // Returns the bytes the whole list occupied, including anything ReadList_TalentInfo
            // reads before the elements.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
