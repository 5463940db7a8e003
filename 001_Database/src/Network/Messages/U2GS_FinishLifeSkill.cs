/*
 * Builds an outgoing message whose payload is a single Int16 value.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_FinishLifeSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_FinishLifeSkill;
        public Int16 m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_FinishLifeSkill;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // This is the only write, so the returned count is the width that Write_Int16 used.
            MessageSerializer.Write_Int16(writer, this.m_type);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
