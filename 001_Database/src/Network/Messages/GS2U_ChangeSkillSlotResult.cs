/*
 * Decodes an incoming result for a skill slot change. The payload is a change type, a signed skill
 * type, an old index and a nested SkillSlotInfo. Create constructs the object and fills these
 * fields from the reader in that fixed sequence.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class GS2U_ChangeSkillSlotResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeSkillSlotResult;
        public UInt32 m_changeType;
        public sbyte m_skillType;
        public UInt32 m_oldIndex;
        public SkillSlotInfo m_newSkillInfo;

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_ChangeSkillSlotResult msg = new GS2U_ChangeSkillSlotResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeSkillSlotResult;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPos = reader.BaseStream.Position;
            // Each read starts where the previous one stopped. If the reads are reordered, every
            // later field takes bytes meant for another field.
            this.m_changeType = MessageSerializer.Read_UInt32(reader);
            this.m_skillType = MessageSerializer.Read_SByte(reader);
            this.m_oldIndex = MessageSerializer.Read_UInt32(reader);
            // The nested record is read last, so its width is included in the count returned
            // below.
            this.m_newSkillInfo = MessageSerializer.Read_SkillSlotInfo(reader);
            return (int)(reader.BaseStream.Position - startPos);
        }
    }
}
