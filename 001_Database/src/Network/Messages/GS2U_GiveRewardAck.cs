/*
 * Decodes an incoming reward acknowledgement. The payload is an Int16 type followed by a list of
 * item records. itemInfo is the element record, and it can both write and read itself as two
 * UInt16 values in a fixed order. GS2U_GiveRewardAck is only decoded, through Create and
 * Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    /// <summary>
    /// Symmetric record: Serialize and Deserialize handle the ID and then the count. Anything
    /// Serialize writes can therefore be read back by Deserialize.
    /// </summary>
    public class itemInfo : SerializeAble
    {
        /// <summary>
        /// Being a UInt16, both this field and m_itemNum are limited to the range 0 to 65535.
        /// </summary>
        public UInt16 m_itemID;
        public UInt16 m_itemNum;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, this.m_itemID);
            MessageSerializer.Write_UInt16(writer, this.m_itemNum);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_itemID = MessageSerializer.Read_UInt16(reader);
            this.m_itemNum = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    public class GS2U_GiveRewardAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GiveRewardAck;
        public Int16 m_type;
        /// <summary>
        /// Stays null until Deserialize assigns it the list returned by ReadList_itemInfo.
        /// </summary>
        public List<itemInfo> m_infos;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_GiveRewardAck msg = new GS2U_GiveRewardAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GiveRewardAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_type = MessageSerializer.Read_Int16(reader);
            // The list is read after the type, so the type value must come first on the wire.
            this.m_infos = MessageSerializer.ReadList_itemInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
