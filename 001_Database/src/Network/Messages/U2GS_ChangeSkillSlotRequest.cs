/*
 * Builds an outgoing request made of a UInt32 change type, a signed skill type and a nested
 * SkillSlotInfo, written in that order.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_ChangeSkillSlotRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeSkillSlotRequest;
        public UInt32 m_changeType;
        public sbyte m_skillType;
        /// <summary>
        /// Null until the caller assigns it. It is written last, after the two scalar fields.
        /// </summary>
        public SkillSlotInfo m_changeSkillInfo;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeSkillSlotRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_changeType);
            MessageSerializer.Write_SByte(writer, this.m_skillType);
            MessageSerializer.Write_SkillSlotInfo(writer, this.m_changeSkillInfo);
            // Returns the bytes written, including the nested record.
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
