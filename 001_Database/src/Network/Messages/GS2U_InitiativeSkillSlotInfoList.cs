/*
 * Defines SkillSlotInfo, a pair of an index and a skill ID that it writes and reads in that order.
 * It also decodes an incoming message whose only payload is a list of these pairs. The same record
 * type appears in the passive and transform slot lists, in the change-slot result and in the
 * change-slot request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    /// <summary>
    /// Since several messages share this record, changing its field order or widths changes every
    /// one of them.
    /// </summary>
    public class SkillSlotInfo : SerializeAble
    {
        public UInt32 m_index;
        public UInt32 m_skillID;

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // The index is written before the skill ID, and Deserialize reads them in the same
            // order.
            MessageSerializer.Write_UInt32(writer, this.m_index);
            MessageSerializer.Write_UInt32(writer, this.m_skillID);
            return (int)(writer.BaseStream.Position - startPos);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_index = MessageSerializer.Read_UInt32(reader);
            this.m_skillID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

    public class GS2U_InitiativeSkillSlotInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InitiativeSkillSlotInfoList;
        /// <summary>
        /// Null until Deserialize assigns the list returned by ReadList_SkillSlotInfo.
        /// </summary>
        public List<SkillSlotInfo> m_skillSlotList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_InitiativeSkillSlotInfoList msg = new GS2U_InitiativeSkillSlotInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InitiativeSkillSlotInfoList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            this.m_skillSlotList = MessageSerializer.ReadList_SkillSlotInfo(reader);
            // Returns the bytes the whole list occupied, including anything ReadList_SkillSlotInfo
            // reads before the elements.
            return (int)(reader.BaseStream.Position - startPos);
        }
    }

}
