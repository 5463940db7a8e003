/*
 * Builds an outgoing message of two Int16 values, a type and a count.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace Network.Messages
{
    public class U2GS_LifeSkillBuyCount : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LifeSkillBuyCount;
        public Int16 m_type;
        /// <summary>
        /// Signed, so nothing in this code prevents a negative count from being sent.
        /// </summary>
        public Int16 m_count;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LifeSkillBuyCount;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPos = writer.BaseStream.Position;
            // The type is written before the count.
            MessageSerializer.Write_Int16(writer, this.m_type);
            MessageSerializer.Write_Int16(writer, this.m_count);
            return (int)(writer.BaseStream.Position - startPos);
        }
    }
}
