/*
 * Builds an empty outgoing message. Serialize writes nothing and always returns 0.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_ResetSkill : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetSkill;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResetSkill;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // The start and end positions are equal because nothing is written.
            long startPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
