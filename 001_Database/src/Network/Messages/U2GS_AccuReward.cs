/*
 * Builds an outgoing message whose payload is one byte. No Create is defined, so the code here
 * only sends it.
 */
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_AccuReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AccuReward;
        /// <summary>
        /// A byte, so only values from 0 to 255 can be sent.
        /// </summary>
        public byte m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AccuReward;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, this.m_id);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
