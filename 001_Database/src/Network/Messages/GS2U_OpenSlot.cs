/*
 * Defines OpenSlot, a two-byte-field record holding a slot and a type. It also decodes two
 * incoming messages. GS2U_OpenSlot reads one record through Read_OpenSlot, and GS2U_OpenSlotList
 * reads a whole collection through ReadList_OpenSlot. The collection is typed as OpenSlot_List, a
 * named subclass of List of OpenSlot.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class OpenSlot : SerializeAble
    {
        /// <summary>
        /// Being a byte, both this field and m_type range from 0 to 255.
        /// </summary>
        public byte m_slot;
        public byte m_type;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // The slot is written before the type, and Deserialize reads them in the same order,
            // so a written record reads back unchanged.
            MessageSerializer.Write_Byte(writer, this.m_slot);
            MessageSerializer.Write_Byte(writer, this.m_type);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_slot = MessageSerializer.Read_Byte(reader);
            this.m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    /// <summary>
    /// Adds no members of its own. The capacity constructor only presizes storage and leaves Count
    /// at 0.
    /// </summary>
    public class OpenSlot_List : List<OpenSlot>
    {
        public OpenSlot_List(int capacity)
            : base(capacity)
        {
        }

        public OpenSlot_List()
        {
        }
    }

    //GS2U_OpenSlot
    public class GS2U_OpenSlot : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSlot;
        /// <summary>
        /// Null until Deserialize assigns the record returned by Read_OpenSlot.
        /// </summary>
        public OpenSlot m_openSlot;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_OpenSlot msg = new GS2U_OpenSlot();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSlot;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_openSlot = MessageSerializer.Read_OpenSlot(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    //GS2U_OpenSlotList
    public class GS2U_OpenSlotList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenSlotList;
        /// <summary>
        /// Declared as OpenSlot_List rather than List of OpenSlot, so ReadList_OpenSlot must return
        /// that type for the assignment to compile.
        /// </summary>
        public OpenSlot_List m_slotList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_OpenSlotList msg = new GS2U_OpenSlotList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenSlotList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // Returns the bytes the collection occupied on the wire, including whatever
            // ReadList_OpenSlot reads before the elements.
            this.m_slotList = MessageSerializer.ReadList_OpenSlot(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
