/*
 * Builds an outgoing message whose payload is a single UInt32 skill ID.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_UpgradeSkill_Request : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UpgradeSkill_Request;
        public UInt32 m_skillId;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UpgradeSkill_Request;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // This is the only write, so the return value equals the width that Write_UInt32 used.
            MessageSerializer.Write_UInt32(writer, this.m_skillId);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
