/*
 * Decodes an incoming message whose only payload is a list of SkillSlotInfo pairs. Its layout
 * matches the initiative and passive slot lists, and only the message ID tells them apart.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_TransformSkillSlotInfoList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TransformSkillSlotInfoList;
        /// <summary>
        /// Null until Deserialize runs.
        /// </summary>
        public List<SkillSlotInfo> m_skillSlotList;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_TransformSkillSlotInfoList msg = new GS2U_TransformSkillSlotInfoList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TransformSkillSlotInfoList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // Uses the same list reader as the other slot list messages. A change to that reader
            // affects all three.
            this.m_skillSlotList = MessageSerializer.ReadList_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
